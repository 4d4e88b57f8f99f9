using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Waits for the native invite check and delivers the ConvertCheckInvite result to one of two
/// callbacks. Both callbacks have the same CheckInviteCallback type, and which one runs depends on
/// whether Java called success or error. Response stores the answer in static fields and lowers
/// waitForResponse, and the coroutine started by Call notices it on its next frame.
/// </summary>
public class CheckInvite
{
    private static volatile bool waitForResponse = true;
    private static CheckInviteCallback callback;
    private static CheckInviteCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, CheckInviteCallback _callback, CheckInviteCallback _errorCallback)
    {
        // A Response that lands before this line is lost, because the flag goes back to true and
        // the coroutine waits again.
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
            callback(ResponseAdapter.ConvertCheckInvite(response));
        }
        else
        {
            // Errors go through the same converter, so the error callback receives the same
            // converted type as the success callback.
            errorCallback(ResponseAdapter.ConvertCheckInvite(response));
        }
    }



    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(callbackPackageName + ".CheckInviteCallback")
        {
        }

        public void success(AndroidJavaObject response)
        {
            CheckInvite.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            CheckInvite.Response(false, response);
        }
    }
}
