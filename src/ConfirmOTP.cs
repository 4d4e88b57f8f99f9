using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Waits for the native one-time-code confirmation and reports it as a ConvertResult value.
/// JavaCallback's success or error calls Response, which stores the answer and ends the wait. The
/// coroutine from Call then runs exactly one of the two callbacks.
/// </summary>
public class ConfirmOTP
{
    private static volatile bool waitForResponse = true;
    private static ResultCallback callback;
    private static ResultCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, ResultCallback _callback, ResultCallback _errorCallback)
    {
        // The flag is reset first because state is static: the false left by the previous answer
        // would otherwise release the new coroutine at once with the old response.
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
            ConfirmOTP.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            ConfirmOTP.Response(false, response);
        }
    }
}
