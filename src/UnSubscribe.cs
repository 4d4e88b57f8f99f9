/*
 * Delivers the Java reply to an unsubscribe request to Vas3gService callbacks on Unity's main
 * loop. Call saves the callbacks in static fields and starts a coroutine that polls a volatile
 * flag each frame. Java calls the nested Vas3gServiceCallback proxy, whose success forwards an
 * authentication flag with the reply and whose error forwards false. Because the state is static,
 * a reply that arrives before Call is dropped when Call re-arms the flag.
 */
using System.Collections;
using Scripts.Vas3G;
using UnityEngine;

public class UnSubscribe {

    private static volatile bool waitForResponse = true;
    private static Vas3gApi.Vas3gServiceCallback callback;
    private static Vas3gApi.Vas3gServiceErrorCallback errorCallback;
    private static AndroidJavaObject response;
    private static bool onSuccess;
    private static bool isAuthenticated;

    public void Call(MonoBehaviour context, Vas3gApi.Vas3gServiceCallback _callback, Vas3gApi.Vas3gServiceErrorCallback _errorCallback)
    {
        waitForResponse = true;
        callback = _callback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }

    public static void Response(bool _success,bool _isAuthenticated, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        isAuthenticated = _isAuthenticated;
        // The flag is cleared after all three reply values are stored, in whatever order, so the
        // coroutine always reads a complete reply.
        waitForResponse = false;
    }

    private static IEnumerator WaitForResponse()
    {
        while (waitForResponse) { yield return null; }
        waitForResponse = true; // this reply is taken; another pending wait waits for the next
        // Both branches convert the same stored Java object. Only the success callback also
        // receives the separate isAuthenticated value captured in Response.
        if (onSuccess) { callback(isAuthenticated, ResponseAdapter.ConvertVas3gService(response)); } else { errorCallback(ResponseAdapter.ConvertVas3gService(response)); }
    }

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(ApiManager.callbackPackageName + ".Vas3gServiceCallback") { }
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once UnusedMember.Global
        public void success(bool isAuthenticated, AndroidJavaObject response)
        {
            Response(true, isAuthenticated, response);
        }
        public void error(AndroidJavaObject response)
        {
            Response(false, false, response);
        }
    }
}
