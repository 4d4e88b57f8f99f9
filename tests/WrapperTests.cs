/*
 * Exercises the Scripts.Vas3G.Entity wrappers. Each test calls Call with C# callbacks, then feeds
 * a hand-made Java answer to a new instance of the wrapper's nested JavaCallback. That instance is
 * not one Call handed out, so the answer finds the pending callbacks through state kept by the
 * wrapper type. The nested Java classes imitate plugin objects with only the getters the
 * conversions read. Got turns each delivered result into one line of got, so a test compares the
 * whole sequence after Player.RunFrame.
 */
using System.Collections.Generic;
using Scripts.Vas3G.Entity;
using UnityEngine;
using Xunit;
using Java = com.calranix.vas3gapi;

/// <summary>
/// The wrappers that Controller doesn't use, as library calls: Java answers through a JavaCallback,
/// and the converted answer reaches the right callback on a later frame.
/// </summary>
public class WrapperTests
{
    /// <summary>
    /// An empty MonoBehaviour that only serves as the context handed to Call.
    /// </summary>
    private class Context : MonoBehaviour
    {
    }

    public class JavaParticipantActivation : Java.Result
    {
        /// <summary>
        /// Typed object so a test can hand over an int instead of the default long, which makes the
        /// conversion fail.
        /// </summary>
        public object activationCode = 1234L;

        public string getPhoneNumber() { return "09120000001"; }
        public object getActivationCode() { return activationCode; }
        public string getDeviceId() { return "device-1"; }
        public string getReferrerCode() { return "ref-1"; }
        public bool isCampaignActive() { return true; }
    }

    public class JavaReferrerCodeResponse : Java.Result
    {
        public string getReferrerCode() { return "ref-2"; }
    }

    /// <summary>
    /// Imitates a Java HTTP response for ActivateByHeader: the body is converted when isSuccessful
    /// is true, and otherwise toString becomes the Error.
    /// </summary>
    public class JavaResponse
    {
        public JavaParticipantActivation activation;
        public bool successful = true;

        public object body() { return activation; }
        public bool isSuccessful() { return successful; }
        public string toString() { return "Response{code=500}"; }
    }

    /// <summary>
    /// Its toString text is expected as the Error when ActivateByHeader's call fails.
    /// </summary>
    public class JavaThrowable
    {
        public string toString() { return "java.net.SocketTimeoutException: timeout"; }
    }

    private readonly List<string> got = new List<string>();

    private static MonoBehaviour NewContext()
    {
        Player.LoadScene("Tests");
        return new GameObject("Context").AddComponent<Context>();
    }

    /// <summary>
    /// Example: Got("success", r, 1234) with r.Message "Activate" adds "success Activate 1234";
    /// with no detail, nothing follows the message.
    /// </summary>
    private void Got(string outcome, Result result, object detail = null)
    {
        got.Add(outcome + " " + result.Message + (detail == null ? "" : " " + detail));
    }

    /// <summary>
    /// The message names the wrapper, so the expected list shows which callback each answer
    /// reached.
    /// </summary>
    private static Java.Result Answer(string message)
    {
        return new Java.Result { success = true, code = 200, message = message };
    }

    [Fact]
    public void EachWrapperDeliversTheConvertedAnswerToTheRightCallbackOnALaterFrame()
    {
        // Each pass uses a fresh context and list, and sends the same answers once under "success"
        // and once under "error".
        foreach (string outcome in new[] { "success", "error" })
        {
            MonoBehaviour context = NewContext();
            got.Clear();
            Scripts.Vas3G.Vas3gApi.ResultCallback ok = r => Got("success", r), fail = r => Got("error", r);

            new GetBanner().Call(context, ok, fail);
            new GetBanner.JavaCallback().Invoke(outcome, Answer("GetBanner"));
            new GetInvitationCode().Call(context, ok, fail);
            new GetInvitationCode.JavaCallback().Invoke(outcome, Answer("GetInvitationCode"));
            new GetPhone().Call(context, ok, fail);
            new GetPhone.JavaCallback().Invoke(outcome, Answer("GetPhone"));
            new SaveInvite().Call(context, ok, fail);
            new SaveInvite.JavaCallback().Invoke(outcome, Answer("SaveInvite"));
            new SendOdCharging().Call(context, ok, fail);
            new SendOdCharging.JavaCallback().Invoke(outcome, Answer("SendOdCharging"));
            new ConfirmOdCharging().Call(context, ok, fail);
            new ConfirmOdCharging.JavaCallback().Invoke(outcome, Answer("ConfirmOdCharging"));
            // Activate and ActivateByPhone convert JavaParticipantActivation. The detail checks
            // one converted field: the default long activation code 1234, or the device id.
            new Activate().Call(context, p => Got("success", p, p.ActivationCode), p => Got("error", p, p.ActivationCode));
            new Activate.JavaCallback().Invoke(outcome, new JavaParticipantActivation { message = "Activate" });
            new ActivateByPhone().Call(context, p => Got("success", p, p.DeviceId), p => Got("error", p, p.DeviceId));
            new ActivateByPhone.JavaCallback().Invoke(outcome, new JavaParticipantActivation { message = "ActivateByPhone" });
            new GetLeaderBoard().Call(context, b => Got("success", b, b.MyRank), b => Got("error", b, b.MyRank));
            // An empty item list still converts, and MyRank 3 is carried over.
            new GetLeaderBoard.JavaCallback().Invoke(outcome, new Java.LeaderBoard { message = "GetLeaderBoard", myRank = 3, items = new List<Java.LeaderBoardItem>() });
            new SignOut().Call(context, (isAuthenticated, s) => Got("success", s, isAuthenticated), s => Got("error", s));
            Java.Vas3gService signedOut = new Java.Vas3gService { message = "SignOut" };
            // SignOut's success reply carries an isAuthenticated flag ahead of the result, while
            // the error reply has only the result. bool.ToString makes false read "False" in the
            // expected line.
            if (outcome == "success")
            {
                new SignOut.JavaCallback().Invoke(outcome, false, signedOut);
            }
            else
            {
                new SignOut.JavaCallback().Invoke(outcome, signedOut);
            }

            // Nothing is delivered during Invoke; all ten answers arrive on the next frame, in the
            // order they were sent.
            Assert.Empty(got);
            Player.RunFrame();
            Assert.Equal(new[]
            {
                outcome + " GetBanner", outcome + " GetInvitationCode", outcome + " GetPhone", outcome + " SaveInvite",
                outcome + " SendOdCharging", outcome + " ConfirmOdCharging", outcome + " Activate 1234",
                outcome + " ActivateByPhone device-1", outcome + " GetLeaderBoard 3",
                outcome + " SignOut" + (outcome == "success" ? " False" : "")
            }, got);
        }
    }

    [Fact]
    public void ASecondChargeBeforeTheReplyGetsEachReplyOnce()
    {
        MonoBehaviour context = NewContext();
        Scripts.Vas3G.Vas3gApi.ResultCallback ok = r => Got("success", r), fail = r => Got("error", r);
        // Two charges are pending before any reply. Each reply is expected to reach exactly one of
        // them, so "first" is not delivered twice and "second" arrives alone on its own frame.
        new SendOdCharging().Call(context, ok, fail);
        new SendOdCharging().Call(context, ok, fail);
        new SendOdCharging.JavaCallback().Invoke("success", Answer("first"));
        Player.RunFrame();
        Assert.Equal(new[] { "success first" }, got);

        new SendOdCharging.JavaCallback().Invoke("error", Answer("second"));
        Player.RunFrame();
        Assert.Equal(new[] { "success first", "error second" }, got);
    }

    [Fact]
    public void ActivateByHeaderConvertsTheResponseBodyOrReportsTheFailureAsError()
    {
        MonoBehaviour context = NewContext();
        ParticipantActivation success = null, failure = null;
        new ActivateByHeader().Call(context, p => success = p, p => failure = p);
        // This wrapper's JavaCallback is invoked by the names onResponse and onFailure, with the
        // Java call object first; a plain object fills that slot.
        new ActivateByHeader.JavaCallback().Invoke("onResponse", new object(), new JavaResponse { activation = new JavaParticipantActivation { success = true, message = "header" } });
        Player.RunFrame();
        Assert.Equal("header", success.Message);
        Assert.Equal("09120000001", success.PhoneNumber);
        Assert.Null(failure);

        // Only success is reset here; failure is still null from the first part.
        success = null;
        new ActivateByHeader().Call(context, p => success = p, p => failure = p);
        new ActivateByHeader.JavaCallback().Invoke("onFailure", new object(), new JavaThrowable());
        Player.RunFrame();
        Assert.Equal("java.net.SocketTimeoutException: timeout", failure.Error);
        // A failure carries only the throwable's text, with no converted fields.
        Assert.Null(failure.PhoneNumber);
        Assert.Null(success);

        failure = null;
        new ActivateByHeader().Call(context, p => success = p, p => failure = p);
        new ActivateByHeader.JavaCallback().Invoke("onResponse", new object(), new JavaResponse { successful = false });
        Player.RunFrame();
        Assert.Equal("Response{code=500}", failure.Error);
        Assert.Null(success);
    }

    [Fact]
    public void GetInAppCampaignStateRoutesEachOfItsFourOutcomesToItsOwnCallback()
    {
        MonoBehaviour context = NewContext();
        // Each state name is expected to reach only its own one of the four callbacks, once per
        // pass.
        foreach (string state in new[] { "campaignOpen", "invitationFinished", "campaignFinished", "error" })
        {
            got.Clear();
            new GetInAppCampaignState().Call(context, r => Got("campaignOpen", r), r => Got("invitationFinished", r), r => Got("campaignFinished", r), r => Got("error", r));
            new GetInAppCampaignState.JavaCallback().Invoke(state, Answer("campaign"));
            Player.RunFrame();
            Assert.Equal(new[] { state + " campaign" }, got);
        }
    }

    [Fact]
    public void GetReferrerCodeHandsTheCodeBesideTheResponseOnSuccessOnly()
    {
        MonoBehaviour context = NewContext();
        // On success the code arrives as a separate argument beside the response, so the line
        // holds both CODE42 and the response's own ReferrerCode. The error reply passes only the
        // response.
        Scripts.Vas3G.Vas3gApi.GetReferrerCodeCallback ok = (code, r) => Got("success", r, code + " " + r.ReferrerCode);
        new GetReferrerCode().Call(context, ok, r => Got("error", r, r.ReferrerCode));
        new GetReferrerCode.JavaCallback().Invoke("success", "CODE42", new JavaReferrerCodeResponse { message = "referrer" });
        Player.RunFrame();
        new GetReferrerCode().Call(context, ok, r => Got("error", r, r.ReferrerCode));
        new GetReferrerCode.JavaCallback().Invoke("error", new JavaReferrerCodeResponse { message = "referrer" });
        Player.RunFrame();
        Assert.Equal(new[] { "success referrer CODE42 ref-2", "error referrer ref-2" }, got);
    }

    [Fact]
    public void AFailedConversionSetsErrorAndKeepsTheFieldsReadBeforeIt()
    {
        MonoBehaviour context = NewContext();
        ParticipantActivation activation = null;
        new Activate().Call(context, p => activation = p, p => activation = p);
        // activationCode is an int here, not a long. Converting it fails after Success and the
        // phone number are read and before the device id, so ActivationCode stays 0 and DeviceId
        // stays null.
        new Activate.JavaCallback().Invoke("success", new JavaParticipantActivation { success = true, message = "m", activationCode = 1234 });
        Result nothing = null;
        new GetBanner().Call(context, r => nothing = r, r => nothing = r);
        // object[] { null } is taken as the params array itself, so the callback gets one null
        // answer, and converting that fails too.
        new GetBanner.JavaCallback().Invoke("error", new object[] { null });
        Player.RunFrame();

        // Both failed conversions arrive on one frame. Both callbacks set the same variable, so
        // which of them got the activation is not checked.
        Assert.True(activation.Success);
        Assert.Equal("09120000001", activation.PhoneNumber);
        Assert.Equal(0, activation.ActivationCode);
        Assert.Null(activation.DeviceId);
        Assert.StartsWith("Failure: error<", activation.Error);
        Assert.False(nothing.Success);
        Assert.StartsWith("Failure: error<", nothing.Error);
    }
}
