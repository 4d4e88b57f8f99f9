/*
 * Delivers the Java reply to a user name request to C# callbacks as a Result. Call saves the
 * callbacks statically and starts a coroutine that waits for Response to clear a volatile flag.
 * Response is reached through the nested proxy for the ResultCallback interface. All fields are
 * static, so a new Call replaces the callbacks of any request still waiting.
 */
using System.Collections;
using Scripts.Vas3G;
using UnityEngine;

public class SetUserName
{

    private static volatile bool waitForResponse = true;
    private static Vas3gApi.ResultCallback callback;
    private static Vas3gApi.ResultCallback errorCallback;
    private static AndroidJavaObject response;
    private static bool onSuccess;

    public void Call(MonoBehaviour context, Vas3gApi.ResultCallback _callback, Vas3gApi.ResultCallback _errorCallback)
    {
        waitForResponse = true;
        callback = _callback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }

    public static void Response(bool _success, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        waitForResponse = false;
    }

    private static IEnumerator WaitForResponse()
    {
        // Yielding null resumes the coroutine on the next frame, so the wait costs one flag check
        // per frame and the callbacks run on Unity's main thread rather than the Java caller's.
        while (waitForResponse) { yield return null; }
        waitForResponse = true; // this reply is taken; another pending wait waits for the next
        if (onSuccess) { callback(ResponseAdapter.ConvertResult(response)); } else { errorCallback(ResponseAdapter.ConvertResult(response)); }
    }

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(ApiManager.callbackPackageName + ".ResultCallback") { }
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once UnusedMember.Global
        public void success(AndroidJavaObject response)
        {
            Response(true, response);
        }
        public void error(AndroidJavaObject response)
        {
            Response(false, response);
        }
    }
}
