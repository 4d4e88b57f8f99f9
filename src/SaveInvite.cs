/*
 * Waits on Unity's main loop for one Java reply and hands it to the caller's callbacks as a
 * Result. Call saves both callbacks in static fields and starts a coroutine on the given
 * MonoBehaviour that checks a volatile flag every frame. Java calls the nested JavaCallback proxy
 * (a ResultCallback interface), whose success or error forwards to Response. A later Call replaces
 * the stored callbacks for any reply still pending.
 */
using System.Collections;
using Scripts.Vas3G;
using UnityEngine;

public class SaveInvite {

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
        // The flag is cleared last. Because a volatile write keeps earlier writes ordered before
        // it, the coroutine sees onSuccess and response already stored when it stops waiting.
        waitForResponse = false;
    }

    private static IEnumerator WaitForResponse()
    {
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
