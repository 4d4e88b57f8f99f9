/// <summary>
/// Holds the Java package names the native bridge relies on and one instance of each service
/// wrapper for callers to reach. The callback and service names are built from basePackageName when
/// the type is first initialized, in field order. Changing basePackageName later at runtime does
/// not update them.
/// </summary>
public class ApiManager
{
    public static string basePackageName = "com.calranix.vas3gapi";
    /// <summary>
    /// Every JavaCallback proxy appends its interface name to this prefix to locate the Java
    /// interface it implements.
    /// </summary>
    public static string callbackPackageName = basePackageName + ".callback";
    /// <summary>
    /// This is the name of the Java services class, built from the same prefix as the callbacks.
    /// </summary>
    public static string servicePackageName = basePackageName + ".Vas3gAPIServices";



    /// <summary>
    /// Each wrapper keeps its pending state in static fields, so these instances, and those of any
    /// other ApiManager, share one pending request per service.
    /// </summary>
    public NeedsForceUpdate needsForceUpdate = new NeedsForceUpdate();
    public Authenticate authenticate = new Authenticate();
    public SignOut signOut = new SignOut();
    public Activate activate = new Activate();
    public ActivateByPhone activateByPhone = new ActivateByPhone();
    public GetMessage getMessage = new GetMessage();
    public GetBanner getBanner = new GetBanner();
    public UnSubscribe unSubscribe = new UnSubscribe();
    public CheckInvite checkInvite = new CheckInvite();
    public GetRewardList getRewardList = new GetRewardList();
    public ClaimReward claimReward = new ClaimReward();
    public GetInvitationCode getInvitationCode = new GetInvitationCode();
    public GetInvitationLink getInvitationLink = new GetInvitationLink();
    public GetOTPCode getOTPCode = new GetOTPCode();
    public ConfirmOTP confirmOTP = new ConfirmOTP();
    public GetPhone getPhone = new GetPhone();
    public ActivateByHeader activateByHeader = new ActivateByHeader();
    public GetLeaderBoard getLeaderBoard = new GetLeaderBoard();
    public GetLeaderBoardByTime getLeaderBoardByTime = new GetLeaderBoardByTime();
    public SaveInvite saveInvite = new SaveInvite();
    public SetUserName setUserName = new SetUserName();
    public GetReferrerCode getReferrerCode = new GetReferrerCode();
    public GetInAppCampaignState getInAppCampaignState = new GetInAppCampaignState();
    public SendOdCharging sendOdCharging = new SendOdCharging();
    public ConfirmOdCharging confirmOdCharging = new ConfirmOdCharging();
    
}
