using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Dispatches the native in-app campaign state to one of four callbacks instead of the usual two.
/// The Java proxy has a method per state (campaignOpen, invitationFinished, campaignFinished,
/// error), and each passes a fixed code to Response. After the wait, the coroutine started by Call
/// turns that code into a choice of callback. Every branch hands over a ConvertResult value, so all
/// four callbacks share the ResultCallback type. State is static, so a second Call replaces all
/// four callbacks.
/// </summary>
public class GetInAppCampaignState
{
    private static volatile bool waitForResponse = true;
    private static ResultCallback campaignOpenCallback;
    private static ResultCallback invitationFinishedCallback;
    private static ResultCallback campaignFinishedCallback;
    private static ResultCallback errorCallback;

    private static AndroidJavaObject response;
    /// <summary>
    /// Outcome code: 0 is campaign open, 1 is invitation finished, 2 is campaign finished and 3 is
    /// error. It starts at 3, so any unset or unknown value falls to the error branch.
    /// </summary>
    private static int outcome = 3;


    public void Call(MonoBehaviour context, ResultCallback _campaignOpenCallback, ResultCallback _invitationFinishedCallback, ResultCallback _campaignFinishedCallback, ResultCallback _errorCallback)
    {
        waitForResponse = true;
        campaignOpenCallback = _campaignOpenCallback;
        invitationFinishedCallback = _invitationFinishedCallback;
        campaignFinishedCallback = _campaignFinishedCallback;
        errorCallback = _errorCallback;
        context.StartCoroutine(WaitForResponse());
    }


    public static void Response(int _outcome, AndroidJavaObject _response)
    {
        outcome = _outcome;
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

        // For example, when Java calls invitationFinished, Response stores 1; this test fails, the
        // next one matches, and only invitationFinishedCallback runs.
        if (outcome == 0)
        {
            campaignOpenCallback(ResponseAdapter.ConvertResult(response));
        }
        else if (outcome == 1)
        {
            invitationFinishedCallback(ResponseAdapter.ConvertResult(response));
        }
        else if (outcome == 2)
        {
            campaignFinishedCallback(ResponseAdapter.ConvertResult(response));
        }
        else
        {
            errorCallback(ResponseAdapter.ConvertResult(response));
        }
    }



    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(callbackPackageName + ".InAppCampaignStateCallback")
        {
        }

        public void campaignOpen(AndroidJavaObject response)
        {
            GetInAppCampaignState.Response(0, response);
        }

        public void invitationFinished(AndroidJavaObject response)
        {
            GetInAppCampaignState.Response(1, response);
        }

        public void campaignFinished(AndroidJavaObject response)
        {
            GetInAppCampaignState.Response(2, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetInAppCampaignState.Response(3, response);
        }
    }
}
