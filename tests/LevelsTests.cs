using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using android.content;
using com.adjust.sdk;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Java = com.calranix.vas3gapi;

/// <summary>
/// The jobs of the Levels scene, each through the example's layout and Controller's handlers, on
/// the stand-ins.
/// </summary>
public class LevelsTests : IDisposable
{
    /// <summary>
    /// Holds everything written to Console during one test; AskForCode and the update test search
    /// it as text.
    /// </summary>
    private readonly StringWriter console = new StringWriter();
    private readonly TextWriter originalConsole = Console.Out;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test and undoes
    /// whatever static state an earlier test left behind.
    /// </summary>
    public LevelsTests()
    {
        Console.SetOut(console);
        Java.Vas3gAPIServices.Paid = false;
        Controller.vasIsAuth = false;
        Player.HasQuit = false;
        PlayerPrefs.SetString("mycell", "");
        Adjust.tracked.Clear();
        UnityPlayer.currentActivity.lastIntent = null;
    }

    /// <summary>
    /// Restoring Console.Out and clearing VAS3G_DATA makes the next test write to the real console
    /// and read the default vas3g-data.json again; otherwise UseDataWith's redirect would outlive
    /// the test that set it.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(originalConsole);
        Environment.SetEnvironmentVariable("VAS3G_DATA", null);
    }

    /// <summary>
    /// The stored mycell number is set before Levels.Load, so the scene starts as that subscriber,
    /// or as nobody for the empty default. The frames then run, so the assertions after Start see
    /// the start-up replies already handled.
    /// </summary>
    private static Controller Start(string mycell = "")
    {
        PlayerPrefs.SetString("mycell", mycell);
        Controller controller = Levels.Load();
        Levels.RunFrames();
        return controller;
    }

    /// <summary>
    /// Points the VAS stand-in at a copy of its data with one text replaced.
    /// </summary>
    private static void UseDataWith(string fileName, string oldText, string newText)
    {
        string data = Path.Combine(Path.GetTempPath(), fileName);
        File.WriteAllText(data, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "vas3g-data.json")).Replace(oldText, newText));
        Environment.SetEnvironmentVariable("VAS3G_DATA", data);
    }

    private static void Tap(Action handler)
    {
        // Wrappers hand converted answers over on a later frame (see WrapperTests), so assertions
        // must come after RunFrames, not straight after the handler.
        handler();
        Levels.RunFrames();
    }

    private static string TextOf(Transform rows, int i)
    {
        return rows.GetChild(i).GetComponent<Text>().text;
    }

    private string AskForCode(Controller controller, string phone)
    {
        controller.phoneinput.text = phone;
        Tap(controller.GetOTPCodeAsync);
        return Regex.Matches(console.ToString(), "\\[sms to " + phone + "\\] .*: ([0-9]{4})").Last().Groups[1].Value;
    }

    private static void Confirm(Controller controller, string code)
    {
        // The error page is hidden first, so a later assertion that it is active proves this reply
        // opened it rather than the previous one.
        controller.vasErrorPage.SetActive(false);
        controller.otpInput.text = code;
        Tap(controller.SendConfirmCodeAsync);
    }

    [Fact]
    public void TheUpdateCheckShowsTheUpdatePageWhenTheInstalledVersionIsBelowTheMinimum()
    {
        // Raising the minimum to 30 makes needsForceUpdate report force. With the unchanged 20,
        // the next test expects no update page, so the installed code in the default data lies
        // from 20 to 29.
        UseDataWith("vas3g-update.json", "\"minimumVersionCode\": 20", "\"minimumVersionCode\": 30");
        Controller controller = Start();

        Assert.True(controller.updatePage.activeSelf);
        Assert.Equal("نسخه تازه بازی آمده است", controller.updateMessageText.text);
        controller.OpenUpdateUrl();
        // OpenUpdateUrl is expected to print the update URL to the captured console with an "[open
        // url]" prefix.
        Assert.Contains("[open url] https://example.com/update", console.ToString());
    }

    [Fact]
    public void TheStartShowsTheGetOtpPageWhenUnpaidAndFillsBothRegistrationMessagesInTurn()
    {
        // There is no stored number and no device has subscribed yet, so authenticate answers
        // authenticated = false. That is expected to leave only the get-OTP page open, with both
        // registration texts filled.
        Controller controller = Start();

        Assert.False(controller.updatePage.activeSelf);
        Assert.False(controller.loadingPage.activeSelf);
        Assert.True(controller.vasGetOtpPage.activeSelf);
        Assert.Equal("با عضویت هر روز جایزه بگیرید", controller.regText1.text);
        Assert.Equal("هزینه عضویت روزانه از شارژ کم می شود", controller.regText2.text);
    }

    [Fact]
    public void AskingForACodeSendsNothingForAnEmptyFieldAndShowsTheErrorForABadNumber()
    {
        Controller controller = Start();
        // An empty field is expected to send no request: neither the loading page nor an error
        // appears.
        Tap(controller.GetOTPCodeAsync);
        Assert.False(controller.loadingPage.activeSelf);
        Assert.False(controller.vasErrorPage.activeSelf);

        controller.phoneinput.text = "12345";
        Tap(controller.GetOTPCodeAsync);
        Assert.True(controller.vasErrorPage.activeSelf);
        Assert.Equal("شماره همراه درست نیست", controller.vasErrorText.text);
        Assert.False(controller.vasConfirmPage.activeSelf);

        AskForCode(controller, "09120000001");
        Assert.True(controller.vasConfirmPage.activeSelf);
        Assert.False(controller.loadingPage.activeSelf);
        Assert.Equal("09120000001", PlayerPrefs.GetString("mycell"));
    }

    [Fact]
    public void ConfirmingTheCodeSignsInOnlyOnAPaidChargeAndA408AnswerCountsAsSignedIn()
    {
        Controller controller = Start();
        myBacktory backend = UnityEngine.Object.FindObjectOfType<myBacktory>();
        string code = AskForCode(controller, "09120000001");

        // A three-digit guess can never equal the four-digit code, so it gives 401. The right code
        // while Paid is false gives 402. Neither signs in with the backend or tracks an Adjust
        // event.
        Confirm(controller, "123");
        Assert.True(controller.vasErrorPage.activeSelf);
        Assert.Equal("کد تایید درست نیست", controller.vasErrorText.text);
        Confirm(controller, code);
        Assert.True(controller.vasErrorPage.activeSelf);
        Assert.Equal("پرداخت انجام نشد", controller.vasErrorText.text);
        Assert.False(Controller.vasIsAuth);
        Assert.Null(backend.signedInAs);
        Assert.Empty(Adjust.tracked);

        Java.Vas3gAPIServices.Paid = true;
        // Once paid, confirmOTP records this device as subscribed, and the steps below depend on
        // that. Sign-in is expected to set vasIsAuth, sign the backend in as the stored number and
        // track exactly one event token.
        Confirm(controller, code);
        Assert.True(Controller.vasIsAuth);
        Assert.False(controller.vasConfirmPage.activeSelf);
        Assert.False(controller.vasGetOtpPage.activeSelf);
        Assert.False(controller.vasErrorPage.activeSelf);
        Assert.Equal("09120000001", backend.signedInAs);
        Assert.Equal(new[] { "hwos1d" }, Adjust.tracked);

        PlayerPrefs.SetString("mycell", "");
        // With mycell cleared, authenticate finds the device subscribed and returns its number,
        // and the controller is expected to store that number back under mycell.
        Tap(controller.CheckAuthAsync);
        Assert.False(controller.vasGetOtpPage.activeSelf);
        Assert.Equal("09120000001", PlayerPrefs.GetString("mycell"));

        Controller.vasIsAuth = false;
        backend.signedInAs = null;
        controller.vasGetOtpPage.SetActive(true);
        // The number is already subscribed, so getOTPCode answers 408 and prints no SMS;
        // AskForCode returns the earlier code, which goes unused. The 408 is expected to sign in
        // as if confirmed, while Adjust.tracked keeps its single entry.
        AskForCode(controller, "09120000001");
        Assert.True(Controller.vasIsAuth);
        Assert.False(controller.vasGetOtpPage.activeSelf);
        Assert.False(controller.vasErrorPage.activeSelf);
        Assert.Equal("09120000001", backend.signedInAs);
        Assert.Single(Adjust.tracked);
    }

    [Fact]
    public void UnsubscribingQuitsThePlayer()
    {
        Controller controller = Start("09120000001");
        Tap(controller.UnsubscribeAsync);
        Assert.True(Player.HasQuit);
    }

    [Fact]
    public void TheInvitationSharesAScreenshotWithTheInvitationText()
    {
        Controller controller = Start("09120000001");
        Tap(controller.GetInvitationLinkAsync);

        // The shared intent is a chooser with the SEND intent in target. The link code at the end
        // of the text is the phone's ASCII bytes in lowercase hex, from getInvitationLink.
        Intent chooser = UnityPlayer.currentActivity.lastIntent;
        Assert.Equal("با کدوم برنامه؟", chooser.chooserTitle);
        Assert.Equal(Intent.ACTION_SEND, chooser.target.action);
        Assert.Matches("https://example.com/invite/[0-9a-f]+$", (string)chooser.target.extras[Intent.EXTRA_TEXT]);
        string screenshot = chooser.target.extras[Intent.EXTRA_STREAM].ToString().Substring("file://".Length);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(screenshot).Take(4));
        Assert.False(controller.loadingPage.activeSelf);
    }

    [Fact]
    public void AVideoShareSendsTheChosenLinkWithTheInvitationOnceThenScreenshotsAgain()
    {
        Controller controller = Start("09120000001");
        // Index 1 is expected to pick the second video link. The text is that link, a newline and
        // then the invitation message, with no screenshot attached.
        Tap(() => controller.GetComponent<Share>().ShareVideoLink(1));

        Intent video = UnityPlayer.currentActivity.lastIntent.target;
        Assert.StartsWith("https://example.com/video/2\nبا من بازی کن: https://example.com/invite/", (string)video.extras[Intent.EXTRA_TEXT]);
        Assert.False(video.extras.ContainsKey(Intent.EXTRA_STREAM));

        // A plain invitation afterwards attaches a screenshot again, so the video link serves one
        // share only.
        Tap(controller.GetInvitationLinkAsync);
        Assert.True(UnityPlayer.currentActivity.lastIntent.target.extras.ContainsKey(Intent.EXTRA_STREAM));
    }

    [Fact]
    public void TheStoreFillsASlotPerStoreRewardWithItsShapedText()
    {
        Controller controller = Start("09120000001");
        // Argument 0 opens the store. itemIds {11, 12, 13, 0} and the active flags show three
        // store rewards in the first three of four slots, with the fourth slot left at 0 and
        // hidden. Slot texts are shaped by faConvertLine, and the spin texts stay null.
        Tap(() => controller.GetRewardListAsync(0));

        Assert.True(controller.storePage.activeSelf);
        Assert.False(controller.loadingPage.activeSelf);
        Assert.Equal(new[] { 11, 12, 13, 0 }, controller.itemIds);
        Assert.Equal(new[] { true, true, true, false }, controller.storeItems.Select(s => s.activeSelf));
        Assert.Equal(controller.faConvertLine("بسته اینترنت یک گیگ"), controller.storeItems[1].transform.GetChild(0).GetComponent<Text>().text);
        Assert.Null(controller.spinItemTexts[0].text);
    }

    [Fact]
    public void AClaimShowsTheDialogOrWithTooFewPointsTheShapedMessageOnTheErrorPage()
    {
        Controller controller = Start("09120000001");
        Tap(() => controller.GetRewardListAsync(0));
        // Reward 0 is affordable, so claimReward subtracts its cost from the player's points and
        // answers 200. The dialog is expected to show that message unshaped.
        Tap(() => controller.ClaimRewardAsync(0));
        Assert.False(controller.storePage.activeSelf);
        Assert.True(controller.vasDialogPage.activeSelf);
        Assert.Equal("جایزه شما: شارژ هزار تومانی", controller.vasDialogText.text);
        Assert.False(controller.vasErrorPage.activeSelf);

        Tap(() => controller.GetRewardListAsync(0));
        Tap(() => controller.ClaimRewardAsync(2));
        Assert.False(controller.storePage.activeSelf);
        Assert.True(controller.vasErrorPage.activeSelf);
        Assert.Equal(controller.faConvertLine("امتیاز شما برای این جایزه کافی نیست"), controller.vasErrorText.text);
        Assert.False(controller.loadingPage.activeSelf);
    }

    [Fact]
    public void TheSpinSetsTheShapedSpinTextsAndClaimsItsReward()
    {
        Controller controller = Start("09120000001");
        // Argument 1 is the spin. Three spin prizes fill the first three spin texts, shaped, the
        // fourth stays null and the store page stays closed.
        Tap(() => controller.GetRewardListAsync(1));

        Assert.Equal(new[] { "سکه طلایی", "ستاره", "جایزه ویژه" }.Select(controller.faConvertLine), controller.spinItemTexts.Take(3).Select(t => t.text));
        Assert.Null(controller.spinItemTexts[3].text);
        Assert.False(controller.storePage.activeSelf);
        Assert.False(controller.loadingPage.activeSelf);
        Assert.False(controller.vasErrorPage.activeSelf);

        // With no spin prize in the list no claim starts, and the loading page still goes.
        UseDataWith("vas3g-nospin.json", "\"point\": -", "\"point\": 0, \"was\": -");
        controller = Start("09120000001");
        Tap(() => controller.GetRewardListAsync(1));
        Assert.False(controller.loadingPage.activeSelf);
    }

    [Fact]
    public void GetMyCoinHandsTheRemainingPointsToTheNamedObject()
    {
        Controller controller = Start("09120000001");
        // This player is expected to hold 200 remaining points in the default data, shown on the
        // CoinCounter of the object named Coins.
        Tap(() => controller.GetMyCoin("Coins"));
        Assert.Equal("200", GameObject.Find("Coins").GetComponent<CoinCounter>().coinsText.text);
        Assert.False(controller.loadingPage.activeSelf);
    }

    [Fact]
    public void TheLeaderboardShowsEachPeriodsRankingAndClearLBEmptiesItsRows()
    {
        Controller controller = Start("09120000001");
        foreach (var period in new[] { (1, "09120000002", "70", "4"), (2, "سارا", "210", "2"), (3, "آرش", "900", "1") })
        {
            Tap(() => controller.GetLBAsync(period.Item1));
            Assert.True(controller.LB.activeSelf);
            Assert.Equal(period.Item2, TextOf(controller.namesTransform, 0));
            Assert.Equal(period.Item3, TextOf(controller.scoresTransform, 0));
            Assert.Equal(period.Item4, controller.myRankText.text);
            Assert.False(string.IsNullOrEmpty(TextOf(controller.namesTransform, 7)));
        }

        // ClearLB is expected to blank all eight rows; joining each row's name and score checks
        // both texts at once.
        controller.ClearLB();
        Assert.All(Enumerable.Range(0, 8), i => Assert.Equal("", TextOf(controller.namesTransform, i) + TextOf(controller.scoresTransform, i)));
    }

    [Fact]
    public void ASetUserNameIsThenShownInTheLeaderboard()
    {
        // This is the player whose number heads period 1 in the previous test. setUserName sets
        // the name on that existing participant, so the top row shows the name instead of the
        // number.
        Controller controller = Start("09120000002");
        Tap(() => controller.SetUserName("Kian"));
        Tap(() => controller.GetLBAsync(1));
        Assert.Equal("Kian", TextOf(controller.namesTransform, 0));
    }

    [Fact]
    public void AServerMessageByCodeGoesToTheDialogAndAnUnknownCodeToTheErrorPage()
    {
        Controller controller = Start();
        // About is a key in the data's messages, so getMessage answers success and the text goes
        // to the dialog. Rules is not a key, which gives error 404 on the error page.
        Tap(() => controller.GetPrizeUrl("About"));
        Assert.True(controller.vasDialogPage.activeSelf);
        Assert.Equal("این بازی را با دوستانتان بازی کنید", controller.vasDialogText.text);

        Tap(() => controller.GetPrizeUrl("Rules"));
        Assert.True(controller.vasErrorPage.activeSelf);
        Assert.Equal("پیامی با این کد نیست", controller.vasErrorText.text);
    }
}
