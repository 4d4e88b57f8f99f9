/*
 * Turns one asynchronous Java SDK reply into a game callback: JavaCallback receives success or
 * error, Response stores it in static fields, and the coroutine started by Call polls every frame
 * until then and passes the converted result on. The static state allows only one pending request
 * at a time.
 */
using UnityEngine;

public class GetMessage
{
    static private volatile bool waitForResponse = true;
    static private Scripts.Vas3G.Vas3gApi.ResultCallback callback;
    static private Scripts.Vas3G.Vas3gApi.ResultCallback errorCallback;
    static private AndroidJavaObject response;
    static private bool onSuccess;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(ApiManager.callbackPackageName + ".ResultCallback") { }

        public void success(AndroidJavaObject response) { GetMessage.Response(true, response); }
        public void error(AndroidJavaObject response) { GetMessage.Response(false, response); }
    }

    public void Call(MonoBehaviour context, Scripts.Vas3G.Vas3gApi.ResultCallback _callback, Scripts.Vas3G.Vas3gApi.ResultCallback _errorCallback)
    {
        // Call must run before the Java request is sent, because this reset would erase a reply
        // that had already arrived and leave the coroutine waiting indefinitely.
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
