using System.Collections;
using UnityEngine;
using static ApiManager;
using static Scripts.Vas3G.Vas3gApi;

/// <summary>
/// Turns the native leaderboard answer into a ConvertLeaderBoard value for the success or error
/// LeaderBoardCallback. Java calls success or error on the proxy, and Response records the answer
/// in static fields and ends the wait. The coroutine started by Call then makes the single
/// callback.
/// </summary>
public class GetLeaderBoard
{
    private static volatile bool waitForResponse = true;
    private static LeaderBoardCallback callback;
    private static LeaderBoardCallback errorCallback;

    private static AndroidJavaObject response;
    private static bool onSuccess = false;


    public void Call(MonoBehaviour context, LeaderBoardCallback _callback, LeaderBoardCallback _errorCallback)
    {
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
        // Each pass yields one frame, so the callback runs inside Unity's frame loop rather than
        // inside the Java call.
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
            GetLeaderBoard.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetLeaderBoard.Response(false, response);
        }
    }
}
