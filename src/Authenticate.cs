using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Relays the native authentication answer to C#. On success the callback gets the isAuthenticated
/// flag together with the converted service response; on error only the converted response goes to
/// the error callback. JavaCallback forwards Java's success or error to the static Response, which
/// records outcome, flag and response and then releases the coroutine that Call started.
/// </summary>
public class Authenticate
{
    private static volatile bool waitForResponse = true;
    private static Vas3gServiceCallback callback;
    private static Vas3gServiceErrorCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;
    /// <summary>
    /// Error answers store false here, and the error callback never receives it; the value matters
    /// only on the success path.
    /// </summary>
    private static bool isAuthenticated = false;


    public void Call(MonoBehaviour context, Vas3gServiceCallback _callback, Vas3gServiceErrorCallback _errorCallback)
    {
        waitForResponse = true;
        callback = _callback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }


    public static void Response(bool _success, bool _isAuthenticated, AndroidJavaObject _response)
    {
        onSuccess = _success;
        isAuthenticated = _isAuthenticated;
        response = _response;
        waitForResponse = false;
    }

    static IEnumerator WaitForResponse()
    {
        // The flag is checked once per frame, so callbacks run from Unity's frame loop after
        // Response has set all three fields.
        while (waitForResponse)
        {
            yield return null;
        }
        waitForResponse = true; // this reply is taken; another pending wait waits for the next

        if (onSuccess)
        {
            callback(isAuthenticated, ResponseAdapter.ConvertVas3gService(response));
        }
        else
        {
            errorCallback(ResponseAdapter.ConvertVas3gService(response));
        }
    }



    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(callbackPackageName + ".Vas3gServiceCallback")
        {
        }

        /// <summary>
        /// Java passes the authentication state as its own boolean parameter, so success carries it
        /// alongside the response object.
        /// </summary>
        public void success(bool isAuthenticated, AndroidJavaObject response)
        {
            Authenticate.Response(true, isAuthenticated, response);
        }

        public void error(AndroidJavaObject response)
        {
            Authenticate.Response(false, false, response);
        }
    }
}
