using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Waits for the native header-based activation answer and turns it into a ParticipantActivation
/// for the success or error callback. Its JavaCallback proxy gets onResponse or onFailure, each
/// with the call object, and forwards the response body, or else the error response or the failure
/// object, to the static Response. The coroutine from Call polls waitForResponse each frame and
/// then picks the branch. One pending request is kept in static fields.
/// </summary>
public class ActivateByHeader
{
    private static volatile bool waitForResponse = true;
    private static ParticipantActivationCallback callback;
    private static ParticipantActivationCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, ParticipantActivationCallback _callback, ParticipantActivationCallback _errorCallback)
    {
        // Call must come before the native answer, because this reset hides a Response that
        // already arrived and leaves the coroutine waiting.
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
            // The failure is not passed through the converter; its Java toString text becomes
            // Error on a new ParticipantActivation with no other fields set.
            var result = new Scripts.Vas3G.Entity.ParticipantActivation()
            {
                Error = response.Call<string>("toString")
            };
            
            errorCallback(result);
        }
    }



    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(callbackPackageName + ".ActivationByHeaderCallback")
        {
        }

        public void onResponse(AndroidJavaObject call, AndroidJavaObject response)
        {
            AndroidJavaObject body=null;
            // With a null response the body stays null, yet the success branch still runs and
            // hands null to ConvertParticipantActivation.
            if (response !=null)
            {
                body = response.Call<AndroidJavaObject>("body");
                // An HTTP error status has no body; the response itself goes to the error branch.
                if (!response.Call<bool>("isSuccessful"))
                {
                    ActivateByHeader.Response(false, response);
                    return;
                }
            }
            
            ActivateByHeader.Response(true, body);
        }

        public void onFailure(AndroidJavaObject call, AndroidJavaObject t)
        {
            ActivateByHeader.Response(false,t);
        }
    }
}
