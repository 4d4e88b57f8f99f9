using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Uses the same flow as GetLeaderBoard for the time-based leaderboard, with its own static state.
/// Its proxy implements the same LeaderBoardCallback Java interface name, yet reports only to
/// GetLeaderBoardByTime.Response, so which wrapper receives the answer depends on which proxy
/// instance Java was handed. Both outcomes reach the caller as ConvertLeaderBoard values.
/// </summary>
public class GetLeaderBoardByTime
{
    private static volatile bool waitForResponse = true;
    private static LeaderBoardCallback callback;
    private static LeaderBoardCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, LeaderBoardCallback _callback, LeaderBoardCallback _errorCallback)
    {
        // Resetting the flag starts a fresh wait; without it, the false left by the previous
        // answer would fire the callback at once with stale data.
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
            callback(ResponseAdapter.ConvertLeaderBoard(response));
        }
        else
        {
            errorCallback(ResponseAdapter.ConvertLeaderBoard(response));
        }
    }



    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base(callbackPackageName + ".LeaderBoardCallback")
        {
        }

        public void success(AndroidJavaObject response)
        {
            GetLeaderBoardByTime.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetLeaderBoardByTime.Response(false, response);
        }
    }
}
