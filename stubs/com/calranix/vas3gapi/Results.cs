/*
 * Stand-in for the VAS plugin's Java result objects (com.calranix.vas3gapi), with the Java getters
 * that ResponseAdapter reads.
 */
using System.Collections.Generic;
using java.util;

namespace com.calranix.vas3gapi
{
    public class Result
    {
        public bool success;
        public int code;
        public string message;

        public bool isSuccess() { return success; }
        public int getCode() { return code; }
        public string getMessage() { return message; }
    }

    public class ApplicationForceUpdate : Result
    {
        public int versionCode;
        public string messageTitle;
        public string url;
        public bool force;

        public int getVersionCode() { return versionCode; }
        public string getMessageTitle() { return messageTitle; }
        public string getMessageIconPath() { return null; }
        public string getMessageImagePath() { return null; }
        public bool isForce() { return force; }
        public string getUrl() { return url; }
        public string getNotificationMessage() { return null; }
    }

    public class Vas3gService : Result
    {
        public bool authenticated;
        public string phoneNumber;

        public bool isAuthenticated() { return authenticated; }
        public string getPhoneNumber() { return phoneNumber; }
    }

    public class CheckInvite : Result
    {
        public int inviteCount;
        public long remainedPoint;
        public long score;
        public string rank;

        public int getInviteCount() { return inviteCount; }
        public long getRemainedPoint() { return remainedPoint; }
        public long getScore() { return score; }
        public string getRank() { return rank; }
    }

    public class Reward
    {
        public string code;
        public string text;
        public int point;

        public string getCode() { return code; }
        public string getText() { return text; }
        public int getPoint() { return point; }
    }

    public class RewardList : Result
    {
        public List<Reward> rewards;

        public ArrayList getRewardDTOList() { return new ArrayList(rewards); }
    }

    public class LeaderBoardItem
    {
        public string phone;
        public int rank;
        public long score;

        public string getPhone() { return phone; }
        public int getRank() { return rank; }
        public long getScore() { return score; }
    }

    public class LeaderBoard : Result
    {
        public List<LeaderBoardItem> items;
        public int myRank;
        public long myScore;

        public ArrayList getLeaderboardItems() { return new ArrayList(items); }
        public int getMyRank() { return myRank; }
        public long getMyScore() { return myScore; }
    }
}
