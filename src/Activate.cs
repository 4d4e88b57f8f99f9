using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Turns one native participant-activation answer into a call to a C# callback. The nested
/// JavaCallback proxy receives success or error from Java and passes the answer to the static
/// Response, which stores it and clears waitForResponse. The coroutine started by Call checks that
/// flag each frame and then hands the converted answer to the success or error callback. All state
/// is static, so only one activation can be pending, and a second Call replaces the stored
/// callbacks.
/// </summary>
public class Activate
{
    private static volatile bool waitForResponse = true;
    private static ParticipantActivationCallback callback;
    private static ParticipantActivationCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, ParticipantActivationCallback _callback, ParticipantActivationCallback _errorCallback)
    {
        waitForResponse = true;
        callback = _callback;
        errorCallback = _errorCallback;
        // The coroutine lives on context, so disabling or destroying that object stops the wait
        // and no callback runs.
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
        /// <summary>
        /// Binds to the Java interface whose name is the callback package prefix plus
        /// ParticipantActivationCallback; Java then calls success or error by name.
        /// </summary>
        public JavaCallback() : base(callbackPackageName + ".ParticipantActivationCallback")
        {
        }

        public void success(AndroidJavaObject response)
        {
            Activate.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            Activate.Response(false, response);
        }
    }
}
