/*
 * Converts Java reply objects from Unity's Android bridge into plain C# entity objects, with one
 * static converter per reply type. Each converter creates a fresh entity and fills it by calling
 * the Java object's getters by name inside a single try block. The shared status getters
 * (isSuccess, getCode, getMessage) are read first, then the type's own fields. An exception stops
 * the reading and is stored as text in the entity's Error property instead of being thrown, so
 * every converter returns an object and callers must check Error. The two list converters walk a
 * Java list through its size and get methods.
 */
using System;
using System.Collections.Generic;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;
using UnityEngine;

public class ResponseAdapter
{

    public static ApplicationForceUpdate ConvertApplicationForceUpdate(AndroidJavaObject applicationForceUpdateJava)
    {
        ApplicationForceUpdate applicationForceUpdate = new ApplicationForceUpdate();
        // Off Android the fresh entity comes back untouched: Success false, Code 0 and the strings
        // and Error null. An empty Error here therefore does not mean anything was read.
        if (!Vas3gApi.IsAndroid())
        {
            return applicationForceUpdate;
        }
        try
        {
            applicationForceUpdate.Success = applicationForceUpdateJava.Call<bool>("isSuccess");
            applicationForceUpdate.Code = applicationForceUpdateJava.Call<int>("getCode");
            applicationForceUpdate.Message = applicationForceUpdateJava.Call<string>("getMessage");
            applicationForceUpdate.VersionCode = applicationForceUpdateJava.Call<int>("getVersionCode");
            applicationForceUpdate.MessageTitle = applicationForceUpdateJava.Call<string>("getMessageTitle");
            applicationForceUpdate.MessageIconPath = applicationForceUpdateJava.Call<string>("getMessageIconPath");
            applicationForceUpdate.MessageImagePath = applicationForceUpdateJava.Call<string>("getMessageImagePath");
            applicationForceUpdate.Force = applicationForceUpdateJava.Call<bool>("isForce");
            applicationForceUpdate.Url = applicationForceUpdateJava.Call<string>("getUrl");
            applicationForceUpdate.NotificationMessage = applicationForceUpdateJava.Call<string>("getNotificationMessage");
        }
        catch (Exception e)
        {
            // Reading stops at the first getter that throws, and fields set before it keep their
            // values. For example, if getMessageTitle throws, Success, Code, Message and
            // VersionCode are filled and the rest stay at their defaults. A null argument throws
            // on the first Call and also ends up here. The exception's ToString, with its type,
            // message and stack trace, goes between the angle brackets.
            applicationForceUpdate.Error = "Failure: error<" + e + ">";
        }
        return applicationForceUpdate;
    }

    /// <summary>
    /// There is no platform check here. SignOut and UnSubscribe use it for both their success and
    /// error replies, so both outcomes produce the same entity type.
    /// </summary>
    public static Vas3gService ConvertVas3gService(AndroidJavaObject vas3gServiceJava)
    {
        Vas3gService vas3gService = new Vas3gService();
        try
        {
            vas3gService.Success = vas3gServiceJava.Call<bool>("isSuccess");
            vas3gService.Code = vas3gServiceJava.Call<int>("getCode");
            vas3gService.Message = vas3gServiceJava.Call<string>("getMessage");
            vas3gService.Authenticated = vas3gServiceJava.Call<bool>("isAuthenticated");
            vas3gService.PhoneNumber = vas3gServiceJava.Call<string>("getPhoneNumber");
        }
        catch (Exception e)
        {
            vas3gService.Error = "Failure: error<" + e + ">";
        }

        return vas3gService;
    }

    /// <summary>
    /// Reads only the three status getters shared by every reply. SaveInvite, SendOdCharging and
    /// SetUserName pass both their success and error replies through it.
    /// </summary>
    public static Result ConvertResult(AndroidJavaObject resultJava)
    {
        Result result = new Result();
        try
        {
            result.Success = resultJava.Call<bool>("isSuccess");
            result.Code = resultJava.Call<int>("getCode");
            result.Message = resultJava.Call<string>("getMessage");
        }
        catch (Exception e)
        {
            result.Error = "Failure: error<" + e + ">";
        }

        return result;
    }

    public static ParticipantActivation ConvertParticipantActivation(AndroidJavaObject participantActivationJava)
    {
        ParticipantActivation participantActivation = new ParticipantActivation();
        try
        {
            participantActivation.Success = participantActivationJava.Call<bool>("isSuccess");
            participantActivation.Code = participantActivationJava.Call<int>("getCode");
            participantActivation.Message = participantActivationJava.Call<string>("getMessage");
            participantActivation.PhoneNumber = participantActivationJava.Call<string>("getPhoneNumber");
            // The generic type of each Call must match the Java getter's return type, because
            // Unity builds the method signature from it. Here getActivationCode is looked up as
            // returning a long, and getCode as returning an int.
            participantActivation.ActivationCode = participantActivationJava.Call<long>("getActivationCode");
            participantActivation.DeviceId = participantActivationJava.Call<string>("getDeviceId");
            participantActivation.ReferrerCode = participantActivationJava.Call<string>("getReferrerCode");
            participantActivation.CampaignActive = participantActivationJava.Call<bool>("isCampaignActive");
        }
        catch (Exception e)
        {
            participantActivation.Error = "Failure: error<" + e + ">";
        }

        return participantActivation;
    }

    public static Scripts.Vas3G.Entity.CheckInvite ConvertCheckInvite(AndroidJavaObject checkInviteJava)
    {
        Scripts.Vas3G.Entity.CheckInvite checkInvite = new Scripts.Vas3G.Entity.CheckInvite();
        try
        {
            checkInvite.Success = checkInviteJava.Call<bool>("isSuccess");
            checkInvite.Code = checkInviteJava.Call<int>("getCode");
            checkInvite.Message = checkInviteJava.Call<string>("getMessage");
            checkInvite.InviteCount = checkInviteJava.Call<int>("getInviteCount");
            checkInvite.RemainedPoint = checkInviteJava.Call<long>("getRemainedPoint");
            checkInvite.Score = checkInviteJava.Call<long>("getScore");
            checkInvite.Rank = checkInviteJava.Call<string>("getRank");
        }
        catch (Exception e)
        {
            checkInvite.Error = "Failure: error<" + e + ">";
        }

        return checkInvite;
    }

    public static RewardList ConvertRewardList(AndroidJavaObject rewardListJava)
    {
        RewardList rewardList = new RewardList();
        // The list is created before the try but attached only at the end of it. A failure part
        // way through leaves RewardDTOList null rather than half filled, while a null Java list
        // gives an empty list.
        List<Reward> rewards = new List<Reward>();
        try
        {
            rewardList.Success = rewardListJava.Call<bool>("isSuccess");
            rewardList.Code = rewardListJava.Call<int>("getCode");
            rewardList.Message = rewardListJava.Call<string>("getMessage");

            AndroidJavaObject rewardListAndroidJavaObject = rewardListJava.Call<AndroidJavaObject>("getRewardDTOList");
            if (rewardListAndroidJavaObject != null)
            {
                // Indexes run from 0 to size minus 1: a size of 3 reads get(0), get(1) and get(2),
                // and a size of 0 skips the loop.
                int size = rewardListAndroidJavaObject.Call<int>("size");
                for (int i = 0; i < size; i++)
                {
                    AndroidJavaObject rewardAndroidJavaObject = rewardListAndroidJavaObject.Call<AndroidJavaObject>("get", i);
                    Reward reward = new Reward
                    {
                        Code = rewardAndroidJavaObject.Call<string>("getCode"),
                        Text = rewardAndroidJavaObject.Call<string>("getText"),
                        Point = rewardAndroidJavaObject.Call<int>("getPoint")
                    };
                    rewards.Add(reward);
                    // Each element proxy is disposed right after its three getters are read, which
                    // frees its Java reference at once instead of waiting for garbage collection.
                    rewardAndroidJavaObject.Dispose();
                }
                // The list proxy is released only after the loop, once no more get calls need it.
                rewardListAndroidJavaObject.Dispose();
            }
            rewardList.RewardDTOList = rewards;
        }
        catch (Exception e)
        {
            rewardList.Error = "Failure: error<" + e + ">";
        }

        return rewardList;
    }

    public static LeaderBoard ConvertLeaderBoard(AndroidJavaObject leaderBoardJava)
    {
        LeaderBoard leaderBoard = new LeaderBoard();
        try
        {
            leaderBoard.Success = leaderBoardJava.Call<bool>("isSuccess");
            leaderBoard.Code = leaderBoardJava.Call<int>("getCode");
            leaderBoard.Message = leaderBoardJava.Call<string>("getMessage");

            // MyRank and MyScore are read before the items. A failure inside the item loop keeps
            // them but leaves LeaderboardItems null, because the list is attached only after the
            // loop finishes.
            leaderBoard.MyRank = leaderBoardJava.Call<int>("getMyRank");
            leaderBoard.MyScore = leaderBoardJava.Call<long>("getMyScore");
            List<LeaderBoardItem> leaderBoardItems = new List<LeaderBoardItem>();
            AndroidJavaObject leaderBoardItemsJava = leaderBoardJava.Call<AndroidJavaObject>("getLeaderboardItems");
            if (leaderBoardItemsJava != null)
            {
                int size = leaderBoardItemsJava.Call<int>("size");
                for (int i = 0; i < size; i++)
                {
                    AndroidJavaObject leaderBoardItemJava = leaderBoardItemsJava.Call<AndroidJavaObject>("get", i);
                    LeaderBoardItem leaderBoardItem = new LeaderBoardItem
                    {
                        Phone = leaderBoardItemJava.Call<string>("getPhone"),
                        Rank = leaderBoardItemJava.Call<int>("getRank"),
                        Score = leaderBoardItemJava.Call<long>("getScore")
                    };
                    leaderBoardItems.Add(leaderBoardItem);
                    leaderBoardItemJava.Dispose();
                }
                leaderBoardItemsJava.Dispose();
            }
            leaderBoard.LeaderboardItems = leaderBoardItems;
        }
        catch (Exception e)
        {
            leaderBoard.Error = "Failure: error<" + e + ">";
        }

        return leaderBoard;
    }

    public static ReferrerCodeResponse ConvertGetReferrerCode(AndroidJavaObject getReferrerCodeJava)
    {
        ReferrerCodeResponse referrerCodeResponse = new ReferrerCodeResponse();
        try
        {
            referrerCodeResponse.Success = getReferrerCodeJava.Call<bool>("isSuccess");
            referrerCodeResponse.Code = getReferrerCodeJava.Call<int>("getCode");
            referrerCodeResponse.Message = getReferrerCodeJava.Call<string>("getMessage");
            // A failure in any status getter or in getReferrerCode leaves ReferrerCode null, with
            // Error set.
            referrerCodeResponse.ReferrerCode = getReferrerCodeJava.Call<string>("getReferrerCode");
        }
        catch (Exception e)
        {
            referrerCodeResponse.Error = "Failure: error<" + e + ">";
        }

        return referrerCodeResponse;
    }
}
