/*
 * Delivers one Java success or error reply to the game: JavaCallback forwards it to Response,
 * which stores the outcome in static fields, and a coroutine started by Call polls each frame and
 * then calls the success or error callback with the converted result.
 */
using UnityEngine;

public class GetPhone
{
    static private volatile bool waitForResponse = true;
    static private Scripts.Vas3G.Vas3gApi.ResultCallback callback;
    static private Scripts.Vas3G.Vas3gApi.ResultCallback errorCallback;
    static private AndroidJavaObject response;
    static private bool onSuccess;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(ApiManager.callbackPackageName + ".ResultCallback") { }

        public void success(AndroidJavaObject response) { GetPhone.Response(true, response); }
        public void error(AndroidJavaObject response) { GetPhone.Response(false, response); }
    }

    public void Call(MonoBehaviour context, Scripts.Vas3G.Vas3gApi.ResultCallback _callback, Scripts.Vas3G.Vas3gApi.ResultCallback _errorCallback)
    {
        // A second Call before the reply replaces the stored callbacks, so whichever coroutines
        // are running deliver to the latest callbacks.
        waitForResponse = true;
        callback = _callback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }

    /// <summary>
    /// Response only records the outcome; the game callbacks run later from the coroutine, inside
    /// Unity's frame loop rather than inside the Java call.
    /// </summary>
    static public void Response(bool _success, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        waitForResponse = false;
    }

    static private System.Collections.IEnumerator WaitForResponse()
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
}
