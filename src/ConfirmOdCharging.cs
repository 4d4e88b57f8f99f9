using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Delivers the native answer to the charge-confirmation request as a ConvertResult value, through
/// the success or error callback. Its proxy implements ConfirmOdChargingCallback on the Java side,
/// while the C# callbacks use the general ResultCallback type. Answer, outcome and flag are static
/// fields, set by Response and read by the coroutine started in Call.
/// </summary>
public class ConfirmOdCharging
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
        waitForResponse = false;
    }

    static IEnumerator WaitForResponse()
    {
        // The flag is checked once per frame; if the context object stops before Java answers,
        // neither callback runs.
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
        public JavaCallback() : base(callbackPackageName + ".ConfirmOdChargingCallback")
        {
        }

        public void success(AndroidJavaObject response)
        {
            ConfirmOdCharging.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            ConfirmOdCharging.Response(false, response);
        }
    }
}
