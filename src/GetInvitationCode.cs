using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Requests the player's invitation code from the native side and returns it to C# as a
/// ConvertResult value through the success or error callback. JavaCallback forwards Java's answer
/// to the static Response, and the coroutine started by Call waits on waitForResponse before
/// dispatching.
/// </summary>
public class GetInvitationCode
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
            // The error object is converted in the same way as a success answer, so the error
            // callback gets the same result type.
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
            GetInvitationCode.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetInvitationCode.Response(false, response);
        }
    }
}
