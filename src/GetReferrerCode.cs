/*
 * Waits for the Java reply to a referral-code request and passes it to the game. Success carries
 * the code string as well as a response, error carries only a response; Response stores either in
 * static fields, and the coroutine started by Call polls each frame before choosing the callback.
 */
using UnityEngine;

public class GetReferrerCode
{
    static private volatile bool waitForResponse = true;
    static private Scripts.Vas3G.Vas3gApi.GetReferrerCodeCallback callback;
    static private Scripts.Vas3G.Vas3gApi.GetReferrerCodeErrorCallback errorCallback;
    static private AndroidJavaObject response;
    static private bool onSuccess;
    static private string referrerCode;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(ApiManager.callbackPackageName + ".GetReferrerCodeCallback") { }

        public void success(string referrerCode, AndroidJavaObject response) { GetReferrerCode.Response(true, referrerCode, response); }
        /// <summary>
        /// On error no code exists, so null is stored as referrerCode and errorCallback receives
        /// only the converted response.
        /// </summary>
        public void error(AndroidJavaObject response) { GetReferrerCode.Response(false, null, response); }
    }

    public void Call(MonoBehaviour context, Scripts.Vas3G.Vas3gApi.GetReferrerCodeCallback _callback, Scripts.Vas3G.Vas3gApi.GetReferrerCodeErrorCallback _errorCallback)
    {
        // The wait flag must be reset before the Java request is made, or an early reply would be
        // wiped out here.
        waitForResponse = true;
        callback = _callback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }

    static public void Response(bool _success, string _referrerCode, AndroidJavaObject _response)
    {
        onSuccess = _success;
        referrerCode = _referrerCode;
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

        // Both outcomes convert with ConvertGetReferrerCode; only the success callback also
        // receives the code.
        if (onSuccess)
        {
            callback(referrerCode, ResponseAdapter.ConvertGetReferrerCode(response));
        }
        else
        {
            errorCallback(ResponseAdapter.ConvertGetReferrerCode(response));
        }
    }
}
