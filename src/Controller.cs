/*
 * Runs a Unity game's phone-number subscription flow against Vas3gApi and prepares right-to-left
 * text for display. In the scene named "Levels", Awake initializes the API and checks for a forced
 * update. Start then runs the auth check unless the static vasIsAuth flag is already set, and an
 * unauthenticated device goes through the OTP pages, where the phone number is kept in PlayerPrefs
 * under "mycell". Each request method shows loadingPage and passes a named callback plus the
 * shared generic ErrorCallback; callbacks hide the page, log the reply through GetMessage and
 * ReportDebug, and update the UI. Fields such as isForSpin and currentMessageCode carry a
 * request's mode over to its callback, and faConvertLine, convertChar and isFarsi shape and
 * reorder letters through charStorage and boolStorage before text reaches labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Scripts.Vas3G;
using Scripts.Vas3G.Entity;
using System;
using com.adjust.sdk;

public class Controller : MonoBehaviour
{
    /// <summary>
    /// Passed to Vas3gApi.Init in Awake, ahead of the first request.
    /// </summary>
    public string evetString = "e1";

    private const string READ_PHONE_PERMISSION = "android.permission.READ_PHONE_STATE";
    private int id = 0;

    public string appId = "YOUR_APP_ID";
    public string versionName = "2.4";

    /// <summary>
    /// Sent as the pq argument of every Vas3gApi call; this class never assigns it, so every call
    /// receives an empty string.
    /// </summary>
    private string pq = string.Empty;

    /// <summary>
    /// Read once in Awake. CheckAuthAsync and SendConfirmCodeAsync read SystemInfo again instead,
    /// and every other request sends this value.
    /// </summary>
    private string deviceId;

    public InputField phoneinput;
    public InputField otpInput;

    public GameObject loadingPage;
    public GameObject vasErrorPage;
    public GameObject vasDialogPage;
    public GameObject vasGetOtpPage;
    public GameObject vasConfirmPage;
    public GameObject updatePage;

    public int requiredTime;
    public int appVersion;
    /// <summary>
    /// Static, so it survives scene loads. It is set by a successful auth check, a confirmed OTP or
    /// an error reply with code 408, and once true, Start skips the auth check and the registration
    /// texts.
    /// </summary>
    public static bool vasIsAuth = false;

    public TextMesh[] spinItemTexts;
    public Text updateMessageText;
    public Text vasDialogText;
    public Text vasErrorText;
    public Text regText1;
    public Text regText2;

    /// <summary>
    /// Set by ForceUpdateCallback only when an update is forced; OpenUpdateUrl opens whatever it
    /// holds, which is null before that.
    /// </summary>
    private string updateUrl;

    public GameObject storePage;
    /// <summary>
    /// Slot k shows the k-th reward with a positive Point, and itemIds[k] holds that reward's
    /// parsed code for ClaimRewardAsync(k).
    /// </summary>
    public GameObject[] storeItems;
    public int[] itemIds;

    /// <summary>
    /// Set by GetRewardListAsync and read by its callback, ClaimRewardAsync and
    /// ClaimRewardCallback, so the latest list request decides how any later claim reply is shown.
    /// </summary>
    private bool isForSpin = false;

    /// <summary>
    /// Count the filled store slots and the kept spin prizes from the last reward list;
    /// GetRewardListCallback sets both back to zero before counting.
    /// </summary>
    private int currentItem = 0;
    private int currentItemSpin = 0;

    public Text debugText;

    public Transform[] prizeTexts;

    /// <summary>
    /// Parallel lists of up to nine spin-prize texts and codes, cleared and refilled by
    /// GetRewardListCallback; SetSpinTexts reads only the texts.
    /// </summary>
    private List<string> rewardTextList = new List<string>();
    private List<string> rewardCodeList = new List<string>();

    /// <summary>
    /// Set in GetRewardListCallback and consumed by Update, which calls SetSpinTexts on the next
    /// frame and then clears it.
    /// </summary>
    private bool getRewardDone = false;

    private bool gotSpinReward = false;
    private int spinReward = 0;

    /// <summary>
    /// Name of the GameObject that receives the coin count; GetMyCoin sets it and
    /// CheckInviteCallback looks the object up by this name.
    /// </summary>
    private string currentReciever;

    public GameObject LB;
    public Transform ranksTransform;
    public Transform namesTransform;
    public Transform scoresTransform;

    public Text myRankText;

    /// <summary>
    /// Tells GetMessageCallback which request a reply belongs to; each GetPrizeUrl call overwrites
    /// it, so a reply is always routed by the most recent code.
    /// </summary>
    private string currentMessageCode=string.Empty;

    /// <summary>
    /// Maps a letter's code point to four shapes. convertChar picks one at index prevBool +
    /// nextBool * 2: 0 with no joining neighbour, 1 joined only to the previous letter, 2 joined
    /// only to the next, and 3 joined to both. Keys cover the base code points and also already
    /// shaped code points, so shaped text can pass through the lookup again.
    /// </summary>
    public Dictionary<int, int[]> charStorage = new Dictionary<int, int[]>()
    {
        {0xFE8D, new int[]{0xFE8D, 0xFE8E, 0xFE8D, 0xFE8E}},
        {0xFE8F, new int[]{0xFE8F, 0xFE90, 0xFE91, 0xFE92}},
        {0xFB56, new int[]{0xFB56, 0xFB57, 0xFB58, 0xFB59}},
        {0xFE95, new int[]{0xFE95, 0xFE96, 0xFE97, 0xFE98}},
        {0xFE99, new int[]{0xFE99, 0xFE9A, 0xFE9B, 0xFE9C}},
        {0xFE9D, new int[]{0xFE9D, 0xFE9E, 0xFE9F, 0xFEA0}},
        {0xFB7A, new int[]{0xFB7A, 0xFB7B, 0xFB7C, 0xFB7D}},
        {0xFEA1, new int[]{0xFEA1, 0xFEA2, 0xFEA3, 0xFEA4}},
        {0xFEA5, new int[]{0xFEA5, 0xFEA6, 0xFEA7, 0xFEA8}},
        {0xFEA9, new int[]{0xFEA9, 0xFEAA, 0xFEA9, 0xFEAA}},
        {0xFEAB, new int[]{0xFEAB, 0xFEAC, 0xFEAB, 0xFEAC}},
        {0xFEAD, new int[]{0xFEAD, 0xFEAE, 0xFEAD, 0xFEAE}},
        {0xFEAF, new int[]{0xFEAF, 0xFEB0, 0xFEAF, 0xFEB0}},
        {0xFB8A, new int[]{0xFB8A, 0xFB8B, 0xFB8A, 0xFB8B}},
        {0xFEB1, new int[]{0xFEB1, 0xFEB2, 0xFEB3, 0xFEB4}},
        {0xFEB5, new int[]{0xFEB5, 0xFEB6, 0xFEB7, 0xFEB8}},
        {0xFEB9, new int[]{0xFEB9, 0xFEBA, 0xFEBB, 0xFEBC}},
        {0xFEBD, new int[]{0xFEBD, 0xFEBE, 0xFEBF, 0xFEC0}},
        {0xFEC1, new int[]{0xFEC1, 0xFEC2, 0xFEC3, 0xFEC4}},
        {0xFEC5, new int[]{0xFEC5, 0xFEC6, 0xFEC7, 0xFEC8}},
        {0xFEC9, new int[]{0xFEC9, 0xFECA, 0xFECB, 0xFECC}},
        {0xFECD, new int[]{0xFECD, 0xFECE, 0xFECF, 0xFED0}},
        {0xFED1, new int[]{0xFED1, 0xFED2, 0xFED3, 0xFED4}},
        {0xFED5, new int[]{0xFED5, 0xFED6, 0xFED7, 0xFED8}},
        {0xFB8E, new int[]{0xFB8E, 0xFB8F, 0xFB90, 0xFB91}},
        {0xFB92, new int[]{0xFB92, 0xFB93, 0xFB94, 0xFB95}},
        {0xFEDD, new int[]{0xFEDD, 0xFEDE, 0xFEDF, 0xFEE0}},
        {0xFEE1, new int[]{0xFEE1, 0xFEE2, 0xFEE3, 0xFEE4}},
        {0xFEE5, new int[]{0xFEE5, 0xFEE6, 0xFEE7, 0xFEE8}},
        {0xFEED, new int[]{0xFEED, 0xFEEE, 0xFEED, 0xFEEE}},
        {0xFEE9, new int[]{0xFEE9, 0xFEEA, 0xFEEB, 0xFEEC}},
        {0xFBFC, new int[]{0xFBFC, 0xFBFD, 0xFBFE, 0xFBFF}},
        {0xFE81, new int[]{0xFE81, 0xFE82, 0xFE81, 0xFE82}},


        {0x0627, new int[]{0x0627, 0xFE8E, 0xFE8D, 0xFE8E}},
        {0x0628, new int[]{0x0628, 0xFE90, 0xFE91, 0xFE92}},
        {0x067E, new int[]{0x067E, 0xFB57, 0xFB58, 0xFB59}},
        {0x062A, new int[]{0x062A, 0xFE96, 0xFE97, 0xFE98}},
        {0x062B, new int[]{0x062B, 0xFE9A, 0xFE9B, 0xFE9C}},
        {0x062C, new int[]{0x062C, 0xFE9E, 0xFE9F, 0xFEA0}},
        {0x0686, new int[]{0x0686, 0xFB7B, 0xFB7C, 0xFB7D}},
        {0x062D, new int[]{0x062D, 0xFEA2, 0xFEA3, 0xFEA4}},
        {0x062E, new int[]{0x062E, 0xFEA6, 0xFEA7, 0xFEA8}},
        {0x062F, new int[]{0x062F, 0xFEAA, 0xFEA9, 0xFEAA}},
        {0x0630, new int[]{0x0630, 0xFEAC, 0xFEAB, 0xFEAC}},
        {0x0631, new int[]{0x0631, 0xFEAE, 0xFEAD, 0xFEAE}},
        {0x0632, new int[]{0x0632, 0xFEB0, 0xFEAF, 0xFEB0}},
        {0x0698, new int[]{0x0698, 0xFB8B, 0xFB8A, 0xFB8B}},

        {0x0633, new int[]{0x0633, 0xFEB2, 0xFEB3, 0xFEB4}},
        {0x0634, new int[]{0x0634, 0xFEB6, 0xFEB7, 0xFEB8}},
        {0x0635, new int[]{0x0635, 0xFEBA, 0xFEBB, 0xFEBC}},
        {0x0636, new int[]{0x0636, 0xFEBE, 0xFEBF, 0xFEC0}},
        {0x0637, new int[]{0x0637, 0xFEC2, 0xFEC3, 0xFEC4}},
        {0x0638, new int[]{0x0638, 0xFEC6, 0xFEC7, 0xFEC8}},
        {0x0639, new int[]{0x0639, 0xFECA, 0xFECB, 0xFECC}},
        {0x063A, new int[]{0x063A, 0xFECE, 0xFECF, 0xFED0}},
        {0x0641, new int[]{0x0641, 0xFED2, 0xFED3, 0xFED4}},
        {0x0642, new int[]{0x0642, 0xFED6, 0xFED7, 0xFED8}},
        {0x06A9, new int[]{0x06A9, 0xFB8F, 0xFB90, 0xFB91}},
        {0x06AF, new int[]{0x06AF, 0xFB93, 0xFB94, 0xFB95}},
        {0x0644, new int[]{0x0644, 0xFEDE, 0xFEDF, 0xFEE0}},
        {0x0645, new int[]{0x0645, 0xFEE2, 0xFEE3, 0xFEE4}},
        {0x0646, new int[]{0x0646, 0xFEE6, 0xFEE7, 0xFEE8}},
        {0x0648, new int[]{0x0648, 0xFEEE, 0xFEED, 0xFEEE}},
        {0x0647, new int[]{0x0647, 0xFEEA, 0xFEEB, 0xFEEC}},
        {0x06CC, new int[]{0x06CC, 0xFBFD, 0xFBFE, 0xFBFF}},
        {0x0622, new int[]{0x0622, 0xFE82, 0xFE81, 0xFE82}},
        {0xFEF1, new int[]{0xFEF1, 0xFEF2, 0xFEF3, 0xFEF4}},
        {0xFE93, new int[]{0xFE93, 0xFE94, 0xFE93, 0xFE94}},
        {0xFEEF, new int[]{0xFEEF, 0xFEF0, 0xFEEF, 0xFEF0}},
        {0xFE85, new int[]{0xFE85, 0xFE86, 0xFE85, 0xFE86}},
        {0xFE83, new int[]{0xFE83, 0xFE84, 0xFE83, 0xFE84}},
        {0xFE87, new int[]{0xFE87, 0xFE88, 0xFE87, 0xFE88}},
        {0xFED9, new int[]{0xFED9, 0xFEDA, 0xFEDB, 0xFEDC}},
        {0xFE89, new int[]{0xFE89, 0xFE8A, 0xFE8B, 0xFE8C}},
        {0x064A, new int[]{0xFEF1, 0xFEF2, 0xFEF3, 0xFEF4}},
        {0x0629, new int[]{0xFE93, 0xFE94, 0xFE93, 0xFE94}},
        {0x0649, new int[]{0xFEEF, 0xFEF0, 0xFEEF, 0xFEF0}},
        {0x0624, new int[]{0xFE85, 0xFE86, 0xFE85, 0xFE86}},
        {0x0623, new int[]{0xFE83, 0xFE84, 0xFE83, 0xFE84}},
        {0x0625, new int[]{0xFE87, 0xFE88, 0xFE87, 0xFE88}},
        {0x0643, new int[]{0xFED9, 0xFEDA, 0xFEDB, 0xFEDC}},
        {0x0626, new int[]{0xFE89, 0xFE8A, 0xFE8B, 0xFE8C}},

    };

    /// <summary>
    /// Joining flags per code point: convertChar reads entry [0] when the key is the previous
    /// character and entry [1] when it is the next one. A [0] of 0 keeps the following letter from
    /// taking a joined-to-previous shape. Every row here has [1] = 1, and a code point missing from
    /// the table counts as 0 on both sides. For each key whose [0] is 0, its charStorage row
    /// repeats the second shape as the fourth.
    /// </summary>
    public Dictionary<int, int[]> boolStorage = new Dictionary<int, int[]>()
    {
        {0xFE8D, new int[]{0,1}},
        {0xFE8F, new int[]{1,1}},
        {0xFB56, new int[]{1,1}},
        {0xFE95, new int[]{1,1}},
        {0xFE99, new int[]{1,1}},
        {0xFE9D, new int[]{1,1}},
        {0xFB7A, new int[]{1,1}},
        {0xFEA1, new int[]{1,1}},
        {0xFEA5, new int[]{1,1}},
        {0xFEA9, new int[]{0,1}},
        {0xFEAB, new int[]{0,1}},
        {0xFEAD, new int[]{0,1}},
        {0xFEAF, new int[]{0,1}},
        {0xFB8A, new int[]{0,1}},
        {0xFEB1, new int[]{1,1}},
        {0xFEB5, new int[]{1,1}},
        {0xFEB9, new int[]{1,1}},
        {0xFEBD, new int[]{1,1}},
        {0xFEC1, new int[]{1,1}},
        {0xFEC5, new int[]{1,1}},
        {0xFEC9, new int[]{1,1}},
        {0xFECD, new int[]{1,1}},
        {0xFED1, new int[]{1,1}},
        {0xFED5, new int[]{1,1}},
        {0xFB8E, new int[]{1,1}},
        {0xFB92, new int[]{1,1}},
        {0xFEDD, new int[]{1,1}},
        {0xFEE1, new int[]{1,1}},
        {0xFEE5, new int[]{1,1}},
        {0xFEED, new int[]{0,1}},
        {0xFEE9, new int[]{1,1}},
        {0xFBFC, new int[]{1,1}},
        {0xFE81, new int[]{0,1}},


        { 0x0627, new int[]{ 0,1 } },
        { 0x0628, new int[]{ 1,1 } },
        { 0x067E, new int[]{ 1,1 } },
        { 0x062A, new int[]{ 1,1 } },
        { 0x062B, new int[]{ 1,1 } },
        { 0x062C, new int[]{ 1,1 } },
        { 0x0686, new int[]{ 1,1 } },
        { 0x062D, new int[]{ 1,1 } },
        { 0x062E, new int[]{ 1,1 } },
        { 0x062F, new int[]{ 0,1 } },
        { 0x0630, new int[]{ 0,1 } },
        { 0x0631, new int[]{ 0,1 } },
        { 0x0632, new int[]{ 0,1 } },
        { 0x0698, new int[]{ 0,1 } },
        { 0x0633, new int[]{ 1,1 } },
        { 0x0634, new int[]{ 1,1 } },
        { 0x0635, new int[]{ 1,1 } },
        { 0x0636, new int[]{ 1,1 } },
        { 0x0637, new int[]{ 1,1 } },
        { 0x0638, new int[]{ 1,1 } },
        { 0x0639, new int[]{ 1,1 } },
        { 0x063A, new int[]{ 1,1 } },
        { 0x0641, new int[]{ 1,1 } },
        { 0x0642, new int[]{ 1,1 } },
        { 0x06A9, new int[]{ 1,1 } },
        { 0x06AF, new int[]{ 1,1 } },
        { 0x0644, new int[]{ 1,1 } },
        { 0x0645, new int[]{ 1,1 } },
        { 0x0646, new int[]{ 1,1 } },
        { 0x0648, new int[]{ 0,1 } },
        { 0x0647, new int[]{ 1,1 } },
        { 0x06CC, new int[]{ 1,1 } },
        { 0x0622, new int[]{ 0,1 } },
        { 0xFEF1, new int[]{ 1,1 } },
        { 0xFE93, new int[]{ 0,1 } },
        { 0xFEEF, new int[]{ 0,1 } },
        { 0xFE85, new int[]{ 0,1 } },
        { 0xFE83, new int[]{ 0,1 } },
        { 0xFE87, new int[]{ 0,1 } },
        { 0xFED9, new int[]{ 1,1 } },
        { 0xFE89, new int[]{ 1,1 } },
        { 0x064A, new int[]{ 1,1 } },
        { 0x0629, new int[]{ 0,1 } },
        { 0x0649, new int[]{ 0,1 } },
        { 0x0624, new int[]{ 0,1 } },
        { 0x0623, new int[]{ 0,1 } },
        { 0x0625, new int[]{ 0,1 } },
        { 0x0643, new int[]{ 1,1 } },
        { 0x0626, new int[]{ 1,1 } }
    };


    /// <summary>
    /// Does its work only in the scene named "Levels". deviceId is read first because CheckUpdate
    /// sends it.
    /// </summary>
    void Awake()
    {
        ReportDebug("ControllerAwake");

        deviceId = SystemInfo.deviceUniqueIdentifier;

        if (Application.loadedLevelName == "Levels")
        {
            // Init runs before CheckUpdate, which is the first request this class sends.
            Vas3gApi.Init(evetString);

            CheckUpdate();
        }
    }


    // Use this for initialization
    void Start()
    {
        // Runs after Awake. When vasIsAuth is already true from an earlier scene, neither the auth
        // check nor the registration texts are requested.
        if (Application.loadedLevelName == "Levels" && !vasIsAuth)
        {
            CheckAuthAsync();
            // The auth check and the reg_message1 fetch go out together; GetMessageCallback then
            // chains the reg_message2 fetch.
            GetPrizeUrl("reg_message1");
        }
    }

    /// <summary>
    /// Formats each field of a force-update reply as a name&lt;value&gt; line for the debug log,
    /// adding reference fields only when they are non-null. The other GetMessage overloads follow
    /// the same pattern for their own reply types.
    /// </summary>
    private string GetMessage(ApplicationForceUpdate data)
    {
        string message = string.Empty;

        message += "success<" + data.Success + ">\n";

        message += "code<" + data.Code + ">\n";

        message += "msg<" + data.Message + ">\n";

        message += "versonCode<" + data.VersionCode + ">\n";

        if (data.MessageTitle != null)
        {
            message += "messageTitle<" + data.MessageTitle + ">\n";
        }

        if (data.MessageIconPath != null)
        {
            message += "messageIconPath<" + data.MessageIconPath + ">\n";
        }

        if (data.MessageImagePath != null)
        {
            message += "messageImagePath<" + data.MessageImagePath + ">\n";
        }

        message += "force<" + data.Force + ">\n";

        if (data.Url != null)
        {
            message += "url<" + data.Url + ">\n";
        }

        if (data.NotificationMessage != null)
        {
            message += "notificationMessage<" + data.NotificationMessage + ">\n";
        }

        if (data.Error != null)
        {
            message += "error<" + data.Error + ">\n";
        }

        return message;
    }

    private string GetMessage(Vas3gService data)
    {
        string message = string.Empty;

        message += "success<" + data.Success + ">\n";

        message += "code<" + data.Code + ">\n";

        message += "msg<" + data.Message + ">\n";

        message += "authenticated<" + data.Authenticated + ">\n";

        if (data.PhoneNumber != null)
        {
            message += "phoneNumber<" + data.PhoneNumber + ">\n";
        }

        if (data.Error != null)
        {
            message += "error<" + data.Error + ">\n";
        }

        return message;
    }

    private string GetMessage(ParticipantActivation data)
    {
        string message = string.Empty;

        message += "success<" + data.Success + ">\n";

        message += "code<" + data.Code + ">\n";

        message += "msg<" + data.Message + ">\n";

        if (data.PhoneNumber != null)
        {
            message += "phoneNumber<" + data.PhoneNumber + ">\n";
        }

        message += "activationCode<" + data.ActivationCode + ">\n";

        if (data.DeviceId != null)
        {
            message += "deviceId<" + data.DeviceId + ">\n";
        }

        if (data.ReferrerCode != null)
        {
            message += "referrerCode<" + data.ReferrerCode + ">\n";
        }

        message += "campaignActive<" + data.CampaignActive + ">\n";

        if (data.Error != null)
        {
            message += "error<" + data.Error + ">\n";
        }

        return message;
    }

    private string GetMessage(Result data)
    {
        string message = string.Empty;

        message += "success<" + data.Success + ">\n";

        message += "code<" + data.Code + ">\n";

        message += "msg<" + data.Message + ">\n";

        if (data.Error != null)
        {
            message += "error<" + data.Error + ">\n";
        }

        return message;
    }

    private string GetMessage(Scripts.Vas3G.Entity.CheckInvite data)
    {
        string message = string.Empty;

        message += "success<" + data.Success + ">\n";

        message += "code<" + data.Code + ">\n";

        message += "msg<" + data.Message + ">\n";

        message += "inviteCount<" + data.InviteCount + ">\n";

        message += "remainedPoint<" + data.RemainedPoint + ">\n";

        message += "score<" + data.Score + ">\n";

        if (data.Rank != null)
        {
            message += "rank<" + data.Rank + ">\n";
        }

        if (data.Error != null)
        {
            message += "error<" + data.Error + ">\n";
        }

        return message;
    }

    private string GetMessage(RewardList data)
    {
        string message = string.Empty;

        message += "success<" + data.Success + ">\n";

        message += "code<" + data.Code + ">\n";

        message += "msg<" + data.Message + ">\n";

        if (data.RewardDTOList != null)
        {
            // When a list is present, its count comes first, then one line per reward; a null list
            // adds nothing.
            message += "rewardDTOList.Count<" + data.RewardDTOList.Count + ">\n";
            foreach (Reward reward in data.RewardDTOList)
            {
                message += "Reward>> code<" + reward.Code + "> text<" + reward.Text + "> point<" + reward.Point + ">\n";
            }
        }

        if (data.Error != null)
        {
            message += "error<" + data.Error + ">\n";
        }

        return message;
    }

    private string GetMessage(LeaderBoard data)
    {
        string message = string.Empty;

        message += "success<" + data.Success + ">\n";

        message += "code<" + data.Code + ">\n";

        message += "msg<" + data.Message + ">\n";

        if (data.LeaderboardItems != null)
        {
            message += "leaderboardItems.Count<" + data.LeaderboardItems.Count + ">\n";
            // Each leaderboard item gets one line; a null list adds nothing.
            foreach (LeaderBoardItem item in data.LeaderboardItems)
            {
                message += "Reward>> phone<" + item.Phone + "> rank<" + item.Rank + "> score<" + item.Score + ">\n";
            }
        }

        message += "myRank<" + data.MyRank + ">\n";

        message += "myScore<" + data.MyScore + ">\n";

        if (data.Error != null)
        {
            message += "error<" + data.Error + ">\n";
        }

        return message;
    }

    private string GetMessage(ReferrerCodeResponse data)
    {
        string message = string.Empty;

        message += "success<" + data.Success + ">\n";

        message += "code<" + data.Code + ">\n";

        message += "msg<" + data.Message + ">\n";

        if (data.ReferrerCode != null)
        {
            message += "referrerCode<" + data.ReferrerCode + ">\n";
        }

        if (data.Error != null)
        {
            message += "error<" + data.Error + ">\n";
        }

        return message;
    }



    /// <summary>
    /// Shared failure handler for every request, where T is the reply type of the failing call. It
    /// hides loadingPage first and returns early on a null reply. It then reads the reply as a
    /// Result, so the code checks below need T's value to derive from Result.
    /// </summary>
    private void ErrorCallback<T>(T res)
    {
        if (loadingPage) {
            loadingPage.SetActive(false);
        }

        if (res == null)
            return;

        Result result = res as Result;

        // Code 408 takes the signed-in path instead of the error path: vasIsAuth is set, both OTP
        // pages close, the phone box text is stored as "mycell", and myBacktory's Authenticate is
        // called.
        if (result.Code == 408)
        {
            vasIsAuth = true;
            vasConfirmPage.SetActive(false);
            vasGetOtpPage.SetActive(false);
            PlayerPrefs.SetString("mycell", phoneinput.text);
            FindObjectOfType<myBacktory>().Authenticate();
            return;
        }

        // Any other code logs the reply and, when those objects are assigned, shows the error page
        // with the server's Message.
        notifyUser("ErrorCallback: " + this.GetMessage(result));

        if (vasErrorPage)
        {
            vasErrorPage.SetActive(true);
        }

        if (vasErrorText)
        {
            vasErrorText.text = result.Message;
        }
    }

    /// <summary>
    /// Only forwards to ReportDebug, so these notices go to the log and never to the screen.
    /// </summary>
    private void notifyUser(string message)
    {
        ReportDebug(message);
    }

    /// <summary>
    /// Asks whether this device must update. ForceUpdateCallback handles the reply, and failures go
    /// to ErrorCallback.
    /// </summary>
    public void CheckUpdate()
    {
        ReportDebug("CheckUpdate...");
        Vas3gApi.NeedsForceUpdate(
            this,
            deviceId,
            pq,
            new Vas3gApi.ForceUpdateCallback(ForceUpdateCallback),
            new Vas3gApi.ForceUpdateErrorCallback(ErrorCallback<ApplicationForceUpdate>)
        );
    }

    public void ForceUpdateCallback(bool needsForce, ApplicationForceUpdate applicationForceUpdate)
    {
        ReportDebug("needsForce<" + needsForce + ">\n" + this.GetMessage(applicationForceUpdate));

        // A reply that is not forced is only logged; the update page opens only when needsForce is
        // true.
        if (needsForce)
        {
            updatePage.SetActive(true);
            updateUrl = applicationForceUpdate.Url;
            updateMessageText.text = applicationForceUpdate.MessageTitle;
        }
    }

    public void OpenUpdateUrl()
    {
        Application.OpenURL(updateUrl);
    }

    /// <summary>
    /// Sends the device id and the Pushe id. AuthenticateCallback then chooses between the
    /// signed-in path and the OTP page.
    /// </summary>
    public void CheckAuthAsync()
    {
        ReportDebug("CheckAuthAsync...");
        loadingPage.SetActive(true);

        string id = SystemInfo.deviceUniqueIdentifier;

        Vas3gApi.Authenticate(
            this,
            id,
            Pushe.GetPusheId(),
            pq,
            new Vas3gApi.Vas3gServiceCallback(AuthenticateCallback),
            new Vas3gApi.Vas3gServiceErrorCallback(ErrorCallback<Vas3gService>)
        );

    }

    public void AuthenticateCallback(bool isAuthenticated, Vas3gService vas3gService)
    {
        notifyUser("isAuthenticated<" + isAuthenticated + ">\n" + this.GetMessage(vas3gService));

        // Branches on the reply's Authenticated field, not on the isAuthenticated argument. On
        // success, the stored phone becomes the service's PhoneNumber before myBacktory
        // authenticates.
        if (vas3gService.Authenticated)
        {
            PlayerPrefs.SetString("mycell", vas3gService.PhoneNumber);
            vasIsAuth = true;
            loadingPage.SetActive(false);
            vasGetOtpPage.SetActive(false);
            FindObjectOfType<myBacktory>().Authenticate();
        }
        else
        {
            loadingPage.SetActive(false);
            vasGetOtpPage.SetActive(true);
            // Moves the OTP page's RectTransform to (0, 122) every time this branch opens it.
            vasGetOtpPage.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 122);
        }
    }


    /// <summary>
    /// Requests a code for the phone typed in phoneinput. An empty box sends nothing and shows no
    /// loading page.
    /// </summary>
    public void GetOTPCodeAsync()
    {
        Debug.Log("GetOTPCodeAsync...");

        if (!string.IsNullOrEmpty(phoneinput.text))
        {
            loadingPage.SetActive(true);

            Vas3gApi.GetOTPCode(
                this,
                phoneinput.text,
                deviceId,
                Pushe.GetPusheId(),
                pq,
                new Vas3gApi.ResultCallback(GetOTPCodeCallback),
                new Vas3gApi.ResultCallback(ErrorCallback<Result>)
            );
        }
    }

    public void GetOTPCodeCallback(Result result)
    {
        notifyUser(this.GetMessage(result));

        if (result.Success)
        {
            loadingPage.SetActive(false);
            vasConfirmPage.SetActive(true);
            // The phone is saved here so that SendConfirmCodeAsync, which reads "mycell", confirms
            // the same number.
            PlayerPrefs.SetString("mycell", phoneinput.text);
            // Clears the static sms.recieved flag once a code has been sent.
            sms.recieved = false;
        }
        else
        {
            // A failed reply shows the error page without changing its text.
            loadingPage.SetActive(false);
            vasErrorPage.SetActive(true);
        }
    }

    /// <summary>
    /// Sends the typed code together with the phone stored under "mycell". An empty code box sends
    /// nothing.
    /// </summary>
    public void SendConfirmCodeAsync()
    {
        if (!string.IsNullOrEmpty(otpInput.text))
        {
            string id = SystemInfo.deviceUniqueIdentifier;
            Debug.Log("SendConfirmCodeAsync: " + id);
            loadingPage.SetActive(true);

            Vas3gApi.ConfirmOTP(
                this,
                PlayerPrefs.GetString("mycell"),
                id,
                otpInput.text,
                pq,
                new Vas3gApi.ResultCallback(ConfirmOTPCallback),
                new Vas3gApi.ResultCallback(ErrorCallback<Result>)
            );
        }
    }

    public void ConfirmOTPCallback(Result result)
    {
        notifyUser(this.GetMessage(result));
        // Success marks the user authenticated, closes both OTP pages, calls myBacktory's
        // Authenticate and reports an Adjust event with a fixed token.
        if (result.Success)
        {
            vasIsAuth = true;
            loadingPage.SetActive(false);
            vasConfirmPage.SetActive(false);
            vasGetOtpPage.SetActive(false);
            FindObjectOfType<myBacktory>().Authenticate();
            AdjustEvent adjustEvent = new AdjustEvent("hwos1d");
            Adjust.trackEvent(adjustEvent);
        }
        else
        {
            // Failure shows the error page with whatever text it already holds.
            loadingPage.SetActive(false);
            vasErrorPage.SetActive(true);
        }
    }

    /// <summary>
    /// Sends an unsubscribe for the stored phone; UnSubscribeCallback quits the app whatever the
    /// reply says.
    /// </summary>
    public void UnsubscribeAsync()
    {
        Debug.Log("UnsubscribeAsync...");
        loadingPage.SetActive(true);

        Vas3gApi.UnSubscribe(
            this,
            deviceId,
            PlayerPrefs.GetString("mycell"),
            pq,
            new Vas3gApi.Vas3gServiceCallback(UnSubscribeCallback),
            new Vas3gApi.Vas3gServiceErrorCallback(ErrorCallback<Vas3gService>)
        );
    }

    public void UnSubscribeCallback(bool isAuthenticated, Vas3gService vas3gService)
    {
        notifyUser("isAuthenticated<" + isAuthenticated + ">\n" + this.GetMessage(vas3gService));

        loadingPage.SetActive(false);
        Application.Quit();
    }

    /// <summary>
    /// Requests an invite link for the stored phone. On success, the reply's Message is handed to
    /// the Share component on this GameObject.
    /// </summary>
    public void GetInvitationLinkAsync()
    {
        Debug.Log("GetInvitationLinkAsync...:");
        loadingPage.SetActive(true);


        Vas3gApi.GetInvitationLink(
            this,
            deviceId,
            PlayerPrefs.GetString("mycell"),
            pq,
            new Vas3gApi.ResultCallback(GetInvitationLinkCallback),
            new Vas3gApi.ResultCallback(ErrorCallback<Result>)
        );
    }

    public void GetInvitationLinkCallback(Result result)
    {
        notifyUser(this.GetMessage(result));

        loadingPage.SetActive(false);

        if (result.Success)
        {
            GetComponent<Share>().ShareIt(result.Message);
        }
    }

    /// <summary>
    /// Type 1 asks for spin prizes, and any other value opens the store. isForSpin keeps that
    /// choice for GetRewardListCallback and for the claim that may follow.
    /// </summary>
    public void GetRewardListAsync(int type)
    {
        Debug.Log("GetRewardListAsync: ...");
        loadingPage.SetActive(true);

        if (type == 1)
        {
            isForSpin = true;
        }
        else
        {
            isForSpin = false;
        }

        // Both failure delegates route to ErrorCallback<RewardList>.
        Vas3gApi.GetRewardList(
            this,
            deviceId,
            pq,
            new Vas3gApi.RewardListCallback(GetRewardListCallback),
            new Vas3gApi.RewardListCallback(ErrorCallback<RewardList>),
            new Vas3gApi.RewardListCallback(ErrorCallback<RewardList>)
        );
    }

    /// <summary>
    /// Splits the reward list in one pass: a positive Point fills the next store slot, a negative
    /// Point in spin mode is added to the spin lists, and zero is skipped. For points 5, -1, 0, 3
    /// in spin mode, slots 0 and 1 get the first and fourth rewards and the spin lists get the
    /// second, giving currentItem 2 and currentItemSpin 1.
    /// </summary>
    public void GetRewardListCallback(RewardList rewardList)
    {


        // In spin mode the loading page stays up, because the claim below shows it again and
        // ClaimRewardCallback hides it.
        if (!isForSpin)
        {
            loadingPage.SetActive(false);
        }

        currentItem = 0;
        currentItemSpin = 0;

        rewardTextList.Clear();
        rewardCodeList.Clear();



        List<Reward> rewardDTOList = rewardList.RewardDTOList;
        if (rewardDTOList != null)
        {
            int count = rewardDTOList.Count;
            if (count > 0)
            {
                if (!isForSpin)
                {
                    storePage.SetActive(true);
                }
                for (int i = 0; i < count; i++)
                {
                    if (rewardDTOList[i].Point > 0)
                    {
                        currentItem++;
                        // int.Parse throws if a positive reward's Code is not an integer. itemIds
                        // and storeItems need one slot for every positive reward in the list.
                        itemIds[currentItem - 1] = int.Parse(rewardDTOList[i].Code);
                        storeItems[currentItem - 1].SetActive(true);
                        // The label shows the reward text after faConvertLine has shaped it.
                        storeItems[currentItem - 1].transform.GetChild(0).GetComponent<Text>().text = faConvertLine(rewardDTOList[i].Text);
                    }
                    else if (rewardDTOList[i].Point < 0 && isForSpin) {

                        // At most nine spin prizes are kept, and later negative rewards are
                        // dropped.
                        if (currentItemSpin < 9)
                        {
                            currentItemSpin++;
                            rewardTextList.Add(rewardList.RewardDTOList[i].Text);
                            rewardCodeList.Add(rewardList.RewardDTOList[i].Code);
                        }

                    }
                }
            }
        }

        // The spin claim starts only when at least one spin prize was kept; else the loading page
        // is hidden here. getRewardDone hands SetSpinTexts to the next Update.
        if (isForSpin && currentItemSpin>0) {
            getRewardDone = true;
            ClaimRewardAsync (7);
        }
        else
        {
            loadingPage.SetActive(false);
        }


    }

    /// <summary>
    /// Applies the spin texts one frame after the reward list arrives. gotSpinReward is only
    /// cleared here.
    /// </summary>
    private void Update()
    {
        if (getRewardDone)
        {
            SetSpinTexts();
            getRewardDone = false;
        }

        if (gotSpinReward)
        {
            gotSpinReward = false;
        }
    }

    /// <summary>
    /// Writes each kept spin prize into the matching TextMesh, so spinItemTexts needs at least as
    /// many entries as rewardTextList, which holds at most nine.
    /// </summary>
    public void SetSpinTexts()
    {
        for (int i = 0; i < rewardTextList.Count; i++)
        {
            spinItemTexts[i].text = faConvertLine(rewardTextList[i]);
        }
    }

    /// <summary>
    /// In spin mode, id is ignored and reward code "7" is claimed. Otherwise, id is a store slot
    /// index, and that slot's code from itemIds is sent as text. ClaimRewardCallback handles the
    /// reply in both cases.
    /// </summary>
    public void ClaimRewardAsync(int id)
    {
        Debug.Log("ClaimRewardAsync: ...");
        loadingPage.SetActive(true);

        if (isForSpin)
        {
            Vas3gApi.ClaimReward(
                this,
                deviceId,
                PlayerPrefs.GetString("mycell"),
                "7",
                pq,
                new Vas3gApi.ResultCallback(ClaimRewardCallback),
                new Vas3gApi.ResultCallback(ErrorCallback<Result>)
            );
        }
        else {

            Vas3gApi.ClaimReward(
  this,
  deviceId,
  PlayerPrefs.GetString("mycell"),
  string.Empty + itemIds[id],
  pq,
  new Vas3gApi.ResultCallback(ClaimRewardCallback),
  new Vas3gApi.ResultCallback(ErrorCallback<Result>)
);

        }


    }

    /// <summary>
    /// Success in store mode closes the store and shows the server message in the dialog; success
    /// in spin mode changes nothing here. Failure closes the store in store mode, and in both modes
    /// puts the shaped message on the error page's child named "Text".
    /// </summary>
    public void ClaimRewardCallback(Result result)
    {
        loadingPage.SetActive(false);

        if (result.Success)
        {
            if (!isForSpin)
            {
                storePage.SetActive(false);
                vasDialogPage.SetActive(true);
                vasDialogText.text = result.Message;
            }
        }
        else
        {
            if (!isForSpin)
            {
                storePage.SetActive(false);
            }


            vasErrorPage.SetActive(true);
            vasErrorPage.transform.Find("Text").GetComponent<Text>().text = faConvertLine(result.Message);
        }
    }

    /// <summary>
    /// Stores reciever so the reply can be delivered. That target must be an active GameObject with
    /// this name when the reply arrives, since GameObject.Find skips inactive objects.
    /// </summary>
    public void GetMyCoin(string reciever)
    {
        Debug.Log("GetMyCoin: ...");
        if (loadingPage)
        {
            loadingPage.SetActive(true);
        }
        currentReciever = reciever;
        Vas3gApi.CheckInvite(
            this,
            deviceId,
            PlayerPrefs.GetString("mycell"),
            pq,
            new Vas3gApi.CheckInviteCallback(CheckInviteCallback),
            new Vas3gApi.CheckInviteCallback(ErrorCallback<Scripts.Vas3G.Entity.CheckInvite>)
        );
    }

    public void CheckInviteCallback(Scripts.Vas3G.Entity.CheckInvite checkInvite)
    {
        notifyUser(this.GetMessage(checkInvite));

        if (loadingPage)
        {
            loadingPage.SetActive(false);
        }
        // SendMessage calls GetYourCoin on each script of the target, passing the remaining
        // points.
        GameObject.Find(currentReciever).SendMessage("GetYourCoin", checkInvite.RemainedPoint);
    }

    /// <summary>
    /// Blanks the first eight name and score rows, the same count GetLBAsync requests. Each of
    /// those transforms needs at least eight children.
    /// </summary>
    public void ClearLB()
    {
        for (int i = 0; i < 8; i++)
        {
            namesTransform.GetChild(i).GetComponent<Text>().text = string.Empty;
            scoresTransform.GetChild(i).GetComponent<Text>().text = string.Empty;
        }
    }

    /// <summary>
    /// Type 3 asks for the monthly board, 2 for weekly and 1 for daily, each with "8" rows. Any
    /// other value shows the loading page and sends no request.
    /// </summary>
    public void GetLBAsync(int type)
    {
        Debug.Log("GetLBAsync ...");
        loadingPage.SetActive(true);

        if (type == 3)
        {
            Vas3gApi.GetLeaderBoardByTime(
                this,
                deviceId,
                PlayerPrefs.GetString("mycell"),
                "8",
                Vas3gTimeType.Month,
                pq,
                new Vas3gApi.LeaderBoardCallback(GetLeaderBoardCallback),
                new Vas3gApi.LeaderBoardCallback(ErrorCallback<LeaderBoard>)
            );
        }
        else if (type == 2)
        {
            Vas3gApi.GetLeaderBoardByTime(
                this,
                deviceId,
                PlayerPrefs.GetString("mycell"),
                "8",
                Vas3gTimeType.Week,
                pq,
                new Vas3gApi.LeaderBoardCallback(GetLeaderBoardCallback),
                new Vas3gApi.LeaderBoardCallback(ErrorCallback<LeaderBoard>)
            );
        }
        else if (type == 1)
        {
            Vas3gApi.GetLeaderBoardByTime(
                this,
                deviceId,
                PlayerPrefs.GetString("mycell"),
                "8",
                Vas3gTimeType.Day,
                pq,
                new Vas3gApi.LeaderBoardCallback(GetLeaderBoardCallback),
                new Vas3gApi.LeaderBoardCallback(ErrorCallback<LeaderBoard>)
            );
        }
    }

    /// <summary>
    /// Activates LB, shows the player's rank, then fills one name and score row per returned item,
    /// using Phone as the name. The row transforms need a child for each item, and rows past Count
    /// are left as they are.
    /// </summary>
    public void GetLeaderBoardCallback(LeaderBoard leaderBoard)
    {
        loadingPage.SetActive(false);
        LB.SetActive(true);
        myRankText.text = string.Empty + leaderBoard.MyRank;

        List<LeaderBoardItem> leaderboardItems = leaderBoard.LeaderboardItems;

        for (int i = 0; i < leaderboardItems.Count; i++)
        {
            namesTransform.GetChild(i).GetComponent<Text>().text = leaderboardItems[i].Phone;
            scoresTransform.GetChild(i).GetComponent<Text>().text = string.Empty + leaderboardItems[i].Score;
        }
    }

    /// <summary>
    /// Sends id as the user name for the stored phone; the reply is only logged.
    /// </summary>
    public void SetUserName(string id)
    {
        Debug.Log("SetUserName ...");

        Vas3gApi.SetUserName(this, deviceId, PlayerPrefs.GetString("mycell"), id, pq, new Vas3gApi.ResultCallback(SetUsernameCallback), new Vas3gApi.ResultCallback(ErrorCallback<Result>));
    }

    public void SetUsernameCallback(Result response)
    {
        notifyUser(this.GetMessage(response));
    }

    /// <summary>
    /// Records code for GetMessageCallback, then fetches the server message for that code.
    /// </summary>
    public void GetPrizeUrl(string code)
    {
        Debug.Log("GetPrizeUrl ...");

        currentMessageCode = code;

        Vas3gApi.GetMessage(this, deviceId, code, pq, new Vas3gApi.ResultCallback(GetMessageCallback), new Vas3gApi.ResultCallback(ErrorCallback<Result>));
    }

    /// <summary>
    /// Routes by the latest code: reg_message1 fills regText1 and then fetches reg_message2,
    /// reg_message2 fills regText2, and About opens the dialog. An empty Message leaves the label
    /// unchanged, but reg_message1 still moves on to reg_message2. Other codes are only logged.
    /// </summary>
    public void GetMessageCallback(Result result)
    {
        notifyUser(this.GetMessage(result));

        if (currentMessageCode == "reg_message1")
        {
            if (!string.IsNullOrEmpty(result.Message)) {
                regText1.text = result.Message;
            }
            GetPrizeUrl("reg_message2");

        }
        else if (currentMessageCode == "reg_message2")
        {
            if (!string.IsNullOrEmpty(result.Message))
            {
                regText2.text = result.Message;
            }
        } else if (currentMessageCode == "About") {
            if (!string.IsNullOrEmpty(result.Message)) {
                vasDialogPage.SetActive(true);
                vasDialogText.text = result.Message;
            }
        }
    }

    /// <summary>
    /// Sends the message, as a warning, to the first Reporter found in the scene, passing the
    /// message as both the text and the trace. Without a Reporter, nothing is logged.
    /// </summary>
    public void ReportDebug(string message) {
        if (FindObjectOfType<Reporter>())
        {
            FindObjectOfType<Reporter>().CaptureLog(message, message, LogType.Warning);
        }
    }

    /// <summary>
    /// Reorders a logical-order line for a left-to-right renderer and picks the joined glyph of
    /// each letter. Letters come out in reverse order. Each run of other characters keeps its inner
    /// order because it is reversed once into result and again at the end. For "ab" followed by
    /// letters X and Y the result is Y' X' a b, where X' and Y' are the shaped forms. Input must
    /// not be null, and an empty string returns an empty string.
    /// </summary>
    public string faConvertLine(string input) {

        char[] chars = input.ToCharArray();
        char outChar;
        List<char> otherRun = new List<char>();
        List<char> result = new List<char>();
        for (int i = 0; i < chars.Length; i++)
        {
            // Each letter first flushes the run of other characters before it, reversed, and then
            // adds its own shape, so runs and letters alternate in result.
            if (isFarsi(chars[i]))
            {
                // Neighbours come from the raw input, not from already shaped letters. At either
                // end, 0 is used; it has no row in either table, so the edge counts as not
                // joining.
                outChar = convertChar(i == 0 ? 0 : chars[i - 1], chars[i], i == chars.Length - 1 ? 0 : chars[i + 1]);
                otherRun.Reverse();
                result.AddRange(otherRun);
                result.Add(outChar);
                otherRun.Clear();
            }
            else
            {
                otherRun.Add(chars[i]);
            }
        }
        otherRun.Reverse();
        result.AddRange(otherRun);
        result.Reverse();
        return new string(result.ToArray());
    }


    /// <summary>
    /// Picks a shape index from the neighbours: prevBool comes from boolStorage[prev][0] and
    /// nextBool from boolStorage[next][1], each 0 when that code point is absent. For example, curr
    /// 0x0628 with prev 0x0628 (row 1,1) and next 0x0627 (row 0,1) gives 1 + 1 * 2 = 3, so
    /// forms[3], 0xFE92, is returned. A curr with no charStorage row comes back unchanged.
    /// </summary>
    public char convertChar(int prev, int curr, int next)
    {
        int prevBool = 0;
        int nextBool = 0;
        int[] joins;
        if (boolStorage.TryGetValue(prev, out joins))
        {
            prevBool = joins[0];
        }
        else
        {
            prevBool = 0;
        }
        if (boolStorage.TryGetValue(next, out joins))
        {
            nextBool = joins[1];
        }
        else
        {
            nextBool = 0;
        }

        int[] forms;

        if (charStorage.TryGetValue(curr, out forms))
        {
            // Every shape in the table fits in one UTF-16 char, so [0] is the whole character.
            return Char.ConvertFromUtf32(forms[prevBool + nextBool * 2])[0];
        }

        return Char.ConvertFromUtf32(curr)[0];
    }

    /// <summary>
    /// True for 0x0600–0x06FF and 0xFE70–0xFEFF. faConvertLine treats only these chars as letters;
    /// everything else, such as digits, Latin letters and spaces, forms the runs between them.
    /// </summary>
    public bool isFarsi(char ch)
    {
        if ((ch >= 0x0600 && ch <= 0x6FF) || (ch >= 0xFE70 && ch <= 0xFEFF))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Builds a string of 8 to 14 characters, since Random.Range with int arguments excludes its
    /// upper bound. Each character is picked at random from lowercase letters and digits.
    /// </summary>
    private string RandomString()
    {
        int length = UnityEngine.Random.Range(8, 15);
        string result = String.Empty;


        for (int i = 0; i < length; i++)
        {
            result = result + "abcdefghijklmnopqrstuvwxyz0123456789"[UnityEngine.Random.Range(0, "abcdefghijklmnopqrstuvwxyz0123456789".Length)];
        }

        return result;
    }
}
