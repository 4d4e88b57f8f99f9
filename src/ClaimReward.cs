using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Turns the native reward-claim answer into a ConvertResult value for the success or error
/// ResultCallback. The proxy implements the shared ResultCallback Java interface and writes through
/// ClaimReward.Response. The coroutine that Call starts on the given MonoBehaviour waits one frame
/// at a time until that happens.
/// </summary>
public class ClaimReward
{
    private static volatile bool waitForResponse = true;
    private static ResultCallback callback;
    private static ResultCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, ResultCallback _callback, ResultCallback _errorCallback)
    {
        // The callbacks are stored in static fields, so a second claim before the first answer
        // replaces them, and the first caller's callbacks never run.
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
            ClaimReward.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            ClaimReward.Response(false, response);
        }
    }
}
