using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Uses the same wait-and-dispatch scheme as Activate, for activation by phone. The proxy's success
/// or error stores the answer through the static Response, and once waitForResponse clears, the
/// coroutine from Call passes the ConvertParticipantActivation result to the matching callback. The
/// proxy implements the same Java interface name as Activate's but writes only to ActivateByPhone's
/// own static fields, so which wrapper is notified depends on which proxy instance Java was given.
/// </summary>
public class ActivateByPhone
{
    private static volatile bool waitForResponse = true;
    private static ParticipantActivationCallback callback;
    private static ParticipantActivationCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, ParticipantActivationCallback _callback, ParticipantActivationCallback _errorCallback)
    {
        // This must run before Java answers; resetting the flag afterwards would drop that answer
        // and leave the coroutine waiting.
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
            callback(ResponseAdapter.ConvertParticipantActivation(response));
        }
        else
        {
            errorCallback(ResponseAdapter.ConvertParticipantActivation(response));
        }
    }



    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(callbackPackageName + ".ParticipantActivationCallback")
        {
        }

        public void success(AndroidJavaObject response)
        {
            ActivateByPhone.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            ActivateByPhone.Response(false, response);
        }
    }
}
