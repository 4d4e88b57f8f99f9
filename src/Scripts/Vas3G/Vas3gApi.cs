/*
 * Turns each request to the subscription plugin into one static method that first registers the
 * caller's handlers and then calls the Java method of the same name. Init must run first, because
 * every request calls through the services field that Init sets, and that field is null until
 * then. Each request ties together three things that must stay in step: a wrapper field on
 * apiManager, a Java method name equal to that field's name, and the global JavaCallback class
 * with the same name but a capital first letter. Arguments go to Java by position, so their order
 * in each services.Call must match the Java signature.
 */
using UnityEngine;

namespace Scripts.Vas3G
{
    using Scripts.Vas3G.Entity;

    /// <summary>
    /// GetLeaderBoardByTime sends the member's name to Java through ToString, so renaming a member
    /// changes what the request sends.
    /// </summary>
    public enum Vas3gTimeType
    {
        Day,
        Week,
        Month
    }

    /// <summary>
    /// The game's front of the operator's subscription (VAS) plugin. Each request first calls Call on
    /// its wrapper in the one ApiManager held here, so the wrapper waits before Java can answer, then
    /// sends the request to the Java services object that Init created, with a new JavaCallback of
    /// that wrapper.
    /// </summary>
    public static class Vas3gApi
    {
        public delegate void ResultCallback(Result result);
        public delegate void ParticipantActivationCallback(ParticipantActivation participantActivation);
        public delegate void Vas3gServiceCallback(bool isAuthenticated, Vas3gService vas3gService);
        public delegate void Vas3gServiceErrorCallback(Vas3gService vas3gService);
        public delegate void CheckInviteCallback(CheckInvite checkInvite);
        public delegate void RewardListCallback(RewardList rewardList);
        public delegate void LeaderBoardCallback(LeaderBoard leaderBoard);
        public delegate void ForceUpdateCallback(bool needsForce, ApplicationForceUpdate applicationForceUpdate);
        public delegate void ForceUpdateErrorCallback(ApplicationForceUpdate applicationForceUpdate);
        public delegate void GetReferrerCodeCallback(string referrerCode, ReferrerCodeResponse referrerCodeResponse);
        public delegate void GetReferrerCodeErrorCallback(ReferrerCodeResponse referrerCodeResponse);

        /// <summary>
        /// One instance serves the whole game with one wrapper per kind of request, so two requests
        /// of the same kind both go through the same wrapper field.
        /// </summary>
        private static ApiManager apiManager = new ApiManager();
        /// <summary>
        /// Only Init sets this, and every request method calls into it.
        /// </summary>
        private static AndroidJavaObject services;

        /// <summary>
        /// Lets callers check the platform before calling Init, since Unity's Java bridge works
        /// only in an Android player.
        /// </summary>
        public static bool IsAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        /// <summary>
        /// Reads the current activity from Unity's player class and builds the plugin's services
        /// object from that activity and evetString, with the class name taken from
        /// ApiManager.servicePackageName. Calling Init again replaces services, so later requests
        /// go to the new object.
        /// </summary>
        public static void Init(string evetString)
        {
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            services = new AndroidJavaObject(ApiManager.servicePackageName, currentActivity, evetString);
        }

        public static void NeedsForceUpdate(MonoBehaviour context, string deviceId, string pq, ForceUpdateCallback callback, ForceUpdateErrorCallback errorCallback)
        {
            apiManager.needsForceUpdate.Call(context, callback, errorCallback);
            services.Call("needsForceUpdate", deviceId, pq, new global::NeedsForceUpdate.JavaCallback());
        }

        public static void Authenticate(MonoBehaviour context, string deviceId, string pusheId, string pq, Vas3gServiceCallback callback, Vas3gServiceErrorCallback errorCallback)
        {
            apiManager.authenticate.Call(context, callback, errorCallback);
            services.Call("authenticate", deviceId, pusheId, pq, new global::Authenticate.JavaCallback());
        }

        /// <summary>
        /// Unlike most requests here, phoneNumber goes to Java first, ahead of deviceId, because
        /// Java matches arguments by position.
        /// </summary>
        public static void GetOTPCode(MonoBehaviour context, string phoneNumber, string deviceId, string pusheId, string pq, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.getOTPCode.Call(context, callback, errorCallback);
            services.Call("getOTPCode", phoneNumber, deviceId, pusheId, pq, new global::GetOTPCode.JavaCallback());
        }

        public static void ConfirmOTP(MonoBehaviour context, string phoneNumber, string deviceId, string otpCode, string pq, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.confirmOTP.Call(context, callback, errorCallback);
            services.Call("confirmOTP", phoneNumber, deviceId, otpCode, pq, new global::ConfirmOTP.JavaCallback());
        }

        public static void UnSubscribe(MonoBehaviour context, string deviceId, string phoneNumber, string pq, Vas3gServiceCallback callback, Vas3gServiceErrorCallback errorCallback)
        {
            apiManager.unSubscribe.Call(context, callback, errorCallback);
            services.Call("unSubscribe", deviceId, phoneNumber, pq, new global::UnSubscribe.JavaCallback());
        }

        public static void GetInvitationLink(MonoBehaviour context, string deviceId, string phoneNumber, string pq, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.getInvitationLink.Call(context, callback, errorCallback);
            services.Call("getInvitationLink", deviceId, phoneNumber, pq, new global::GetInvitationLink.JavaCallback());
        }

        /// <summary>
        /// This is the only request whose wrapper takes three handlers, passed in the order
        /// success, campaign finished, error.
        /// </summary>
        public static void GetRewardList(MonoBehaviour context, string deviceId, string pq, RewardListCallback callback, RewardListCallback campaignFinishedCallback, RewardListCallback errorCallback)
        {
            apiManager.getRewardList.Call(context, callback, campaignFinishedCallback, errorCallback);
            services.Call("getRewardList", deviceId, pq, new global::GetRewardList.JavaCallback());
        }

        public static void ClaimReward(MonoBehaviour context, string deviceId, string phoneNumber, string rewardCode, string pq, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.claimReward.Call(context, callback, errorCallback);
            services.Call("claimReward", deviceId, phoneNumber, rewardCode, pq, new global::ClaimReward.JavaCallback());
        }

        public static void CheckInvite(MonoBehaviour context, string deviceId, string phoneNumber, string pq, CheckInviteCallback callback, CheckInviteCallback errorCallback)
        {
            apiManager.checkInvite.Call(context, callback, errorCallback);
            services.Call("checkInvite", deviceId, phoneNumber, pq, new global::CheckInvite.JavaCallback());
        }

        public static void GetLeaderBoardByTime(MonoBehaviour context, string deviceId, string phoneNumber, string count, Vas3gTimeType timeType, string pq, LeaderBoardCallback callback, LeaderBoardCallback errorCallback)
        {
            apiManager.getLeaderBoardByTime.Call(context, callback, errorCallback);
            // count goes over as a string and timeType as its member name, so Vas3gTimeType.Month
            // sends "Month".
            services.Call("getLeaderBoardByTime", deviceId, phoneNumber, count, timeType.ToString(), pq, new global::GetLeaderBoardByTime.JavaCallback());
        }

        public static void SetUserName(MonoBehaviour context, string deviceId, string phoneNumber, string userName, string pq, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.setUserName.Call(context, callback, errorCallback);
            services.Call("setUserName", deviceId, phoneNumber, userName, pq, new global::SetUserName.JavaCallback());
        }

        public static void GetMessage(MonoBehaviour context, string deviceId, string messageCode, string pq, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.getMessage.Call(context, callback, errorCallback);
            services.Call("getMessage", deviceId, messageCode, pq, new global::GetMessage.JavaCallback());
        }
    }
}
