/*
 * Waits for a Java success or error reply inside a game coroutine and passes the converted result
 * to the matching game callback. JavaCallback feeds Response, Response fills static fields and
 * clears the wait flag, and the coroutine started by Call then picks the callback.
 */
using UnityEngine;

public class GetOTPCode
{
    static private volatile bool waitForResponse = true;
    static private Scripts.Vas3G.Vas3gApi.ResultCallback callback;
    static private Scripts.Vas3G.Vas3gApi.ResultCallback errorCallback;
    static private AndroidJavaObject response;
    static private bool onSuccess;

    public class JavaCallback : AndroidJavaProxy
    {
        /// <summary>
        /// Java matches these methods by name against the ResultCallback interface, so success and
        /// error must keep exactly these names.
        /// </summary>
        public JavaCallback() : base(ApiManager.callbackPackageName + ".ResultCallback") { }

        public void success(AndroidJavaObject response) { GetOTPCode.Response(true, response); }
        public void error(AndroidJavaObject response) { GetOTPCode.Response(false, response); }
    }

    public void Call(MonoBehaviour context, Scripts.Vas3G.Vas3gApi.ResultCallback _callback, Scripts.Vas3G.Vas3gApi.ResultCallback _errorCallback)
    {
        waitForResponse = true;
        callback = _callback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }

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
