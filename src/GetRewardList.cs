/*
 * Waits for the Java reply to a reward-list request, which ends in one of three outcomes: success,
 * campaign finished or error. JavaCallback passes an outcome number to Response, which stores it
 * with the response in static fields, and the coroutine started by Call polls every frame and then
 * routes to the callback for that outcome.
 */
using UnityEngine;

public class GetRewardList
{
    static private volatile bool waitForResponse = true;
    static private Scripts.Vas3G.Vas3gApi.RewardListCallback callback;
    static private Scripts.Vas3G.Vas3gApi.RewardListCallback campaignFinishedCallback;
    static private Scripts.Vas3G.Vas3gApi.RewardListCallback errorCallback;
    /// <summary>
    /// Read only after Response sets it; any value other than 0 or 1 falls through to the error
    /// callback.
    /// </summary>
    static private int outcome = 2; // 0 = success, 1 = campaign finished, 2 = error
    static private AndroidJavaObject response;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(ApiManager.callbackPackageName + ".RewardListCallback") { }

        public void success(AndroidJavaObject response) { GetRewardList.Response(0, response); }
        /// <summary>
        /// Example: Java calling campaignFinished stores 1, so the coroutine invokes
        /// campaignFinishedCallback instead of callback.
        /// </summary>
        public void campaignFinished(AndroidJavaObject response) { GetRewardList.Response(1, response); }
        public void error(AndroidJavaObject response) { GetRewardList.Response(2, response); }
    }

    public void Call(MonoBehaviour context, Scripts.Vas3G.Vas3gApi.RewardListCallback _callback, Scripts.Vas3G.Vas3gApi.RewardListCallback _campaignFinishedCallback, Scripts.Vas3G.Vas3gApi.RewardListCallback _errorCallback)
    {
        // Call must run before the Java request, because this reset would discard an earlier
        // reply.
        waitForResponse = true;
        callback = _callback;
        campaignFinishedCallback = _campaignFinishedCallback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }

    static public void Response(int _outcome, AndroidJavaObject _response)
    {
        outcome = _outcome;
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

        // Every outcome converts with ConvertRewardList, so all three callbacks receive the same
        // result type.
        if (outcome == 0)
        {
            callback(ResponseAdapter.ConvertRewardList(response));
        }
        else if (outcome == 1)
        {
            campaignFinishedCallback(ResponseAdapter.ConvertRewardList(response));
        }
        else
        {
            errorCallback(ResponseAdapter.ConvertRewardList(response));
        }
    }
}
