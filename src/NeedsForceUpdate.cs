/*
 * Waits for the Java reply to a forced-update check and hands it to the game. Success carries a
 * needs-update flag plus a response, error only a response; Response stores these in static fields
 * and clears the wait flag, and the coroutine started by Call polls each frame before calling
 * back.
 */
using UnityEngine;

public class NeedsForceUpdate
{
    static private volatile bool waitForResponse = true;
    static private Scripts.Vas3G.Vas3gApi.ForceUpdateCallback callback;
    static private Scripts.Vas3G.Vas3gApi.ForceUpdateErrorCallback errorCallback;
    static private AndroidJavaObject response;
    static private bool onSuccess;
    static private bool needsForce;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(ApiManager.callbackPackageName + ".ApplicationForceUpdateCallback") { }

        public void success(bool needsForce, AndroidJavaObject response) { NeedsForceUpdate.Response(true, needsForce, response); }
        /// <summary>
        /// The error path records needsForce as false, but errorCallback never receives that flag;
        /// only success passes it on.
        /// </summary>
        public void error(AndroidJavaObject response) { NeedsForceUpdate.Response(false, false, response); }
    }

    public void Call(MonoBehaviour context, Scripts.Vas3G.Vas3gApi.ForceUpdateCallback _callback, Scripts.Vas3G.Vas3gApi.ForceUpdateErrorCallback _errorCallback)
    {
        // Call must precede the Java request, since resetting the flag here would hide a reply
        // already stored.
        waitForResponse = true;
        callback = _callback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }

    static public void Response(bool _success, bool _needsForce, AndroidJavaObject _response)
    {
        onSuccess = _success;
        needsForce = _needsForce;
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

        // Both branches convert the response with ConvertApplicationForceUpdate.
        if (onSuccess)
        {
            callback(needsForce, ResponseAdapter.ConvertApplicationForceUpdate(response));
        }
        else
        {
            errorCallback(ResponseAdapter.ConvertApplicationForceUpdate(response));
        }
    }
}
