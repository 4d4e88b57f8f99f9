using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Waits for the native invitation-link answer and passes the ConvertResult value to the success or
/// error callback. The proxy implements the shared ResultCallback Java interface and only records
/// the answer through Response. The coroutine from Call does the dispatch on a later frame, on the
/// MonoBehaviour given as context.
/// </summary>
public class GetInvitationLink
{
    private static volatile bool waitForResponse = true;
    private static ResultCallback callback;
    private static ResultCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, ResultCallback _callback, ResultCallback _errorCallback)
    {
        // Must precede the Java answer: if the answer came first, this reset would leave the
        // coroutine polling with no further Response to end it.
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
            GetInvitationLink.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetInvitationLink.Response(false, response);
        }
    }
}
