using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Fetches banner data through the native bridge and hands the ConvertResult output to the success
/// or error callback once Java answers. The proxy's methods only store the answer; the C# callbacks
/// run from the coroutine that Call started, a frame or more later.
/// </summary>
public class GetBanner
{
    private static volatile bool waitForResponse = true;
    private static ResultCallback callback;
    private static ResultCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, ResultCallback _callback, ResultCallback _errorCallback)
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
        // The flag is cleared last, after outcome and response are stored, because the coroutine
        // reads both as soon as it sees the flag drop.
        waitForResponse = false;
    }

    static IEnumerator WaitForResponse()
    {
        while (waitForResponse)
        {
            yield return null;
        }
        waitForResponse = true; // this reply is taken; another pending wait waits for the next

        if (onSuccess)
        {
            callback(ResponseAdapter.ConvertResult(response));
        }
        else
        {
            errorCallback(ResponseAdapter.ConvertResult(response));
        }
    }



    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(callbackPackageName + ".ResultCallback")
        {
        }

        public void success(AndroidJavaObject response)
        {
            GetBanner.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetBanner.Response(false, response);
        }
    }
}
