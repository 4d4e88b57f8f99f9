/*
 * Stand-in for the operator's VAS plugin (com.calranix.vas3gapi.Vas3gAPIServices) and the
 * subscription server behind it. Each request is answered at once through the callback proxy it is
 * handed, computed from the request and from the state read at creation out of a JSON data file:
 * vas3g-data.json beside this assembly, or the file that the environment variable VAS3G_DATA names.
 * The subscription is charged by the operator, so this stand-in answers unpaid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using android.app;
using UnityEngine;

namespace com.calranix.vas3gapi
{
    public class Vas3gAPIServices
    {
        /// <summary>
        /// Whether the operator's charge goes through. Nothing but a test sets it.
        /// </summary>
        public static bool Paid;

        private readonly Data data;
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> subscribedDevices = new Dictionary<string, string>();
        private readonly System.Random random = new System.Random();

        public Vas3gAPIServices(Activity activity, string eventString)
        {
            string file = Environment.GetEnvironmentVariable("VAS3G_DATA") ?? Path.Combine(AppContext.BaseDirectory, "vas3g-data.json");
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
        }

        public void needsForceUpdate(string deviceId, string pq, AndroidJavaProxy callback)
        {
            bool needsForce = data.installedVersionCode < data.update.minimumVersionCode;
            callback.Invoke("success", needsForce, new ApplicationForceUpdate { success = true, code = 200, versionCode = data.update.minimumVersionCode, messageTitle = data.update.title, url = data.update.url, force = needsForce });
        }

        public void authenticate(string deviceId, string pusheId, string pq, AndroidJavaProxy callback)
        {
            subscribedDevices.TryGetValue(deviceId, out string phone);
            callback.Invoke("success", phone != null, new Vas3gService { success = true, code = 200, authenticated = phone != null, phoneNumber = phone });
        }

        public void getOTPCode(string phone, string deviceId, string pusheId, string pq, AndroidJavaProxy callback)
        {
            if (!Regex.IsMatch(phone, "^09[0-9]{9}$"))
            {
                callback.Invoke("error", new Result { code = 400, message = "شماره همراه درست نیست" });
            }
            else if (subscribedDevices.ContainsValue(phone))
            {
                callback.Invoke("error", new Result { code = 408, message = "این شماره عضو است" });
            }
            else
            {
                codes[phone] = random.Next(1000, 10000).ToString();
                Console.WriteLine("[sms to " + phone + "] کد تایید شما: " + codes[phone]);
                callback.Invoke("success", new Result { success = true, code = 200 });
            }
        }

        public void confirmOTP(string phone, string deviceId, string otp, string pq, AndroidJavaProxy callback)
        {
            if (!codes.TryGetValue(phone, out string code) || code != otp)
            {
                callback.Invoke("error", new Result { code = 401, message = "کد تایید درست نیست" });
            }
            else if (!Paid)
            {
                callback.Invoke("error", new Result { code = 402, message = "پرداخت انجام نشد" });
            }
            else
            {
                subscribedDevices[deviceId] = phone;
                callback.Invoke("success", new Result { success = true, code = 200 });
            }
        }

        public void unSubscribe(string deviceId, string phone, string pq, AndroidJavaProxy callback)
        {
            foreach (string device in subscribedDevices.Where(s => s.Value == phone).Select(s => s.Key).ToList())
            {
                subscribedDevices.Remove(device);
            }
            callback.Invoke("success", false, new Vas3gService { success = true, code = 200, phoneNumber = phone });
        }

        public void getInvitationLink(string deviceId, string phone, string pq, AndroidJavaProxy callback)
        {
            string code = Convert.ToHexString(Encoding.ASCII.GetBytes(phone)).ToLowerInvariant();
            callback.Invoke("success", new Result { success = true, code = 200, message = "با من بازی کن: https://example.com/invite/" + code });
        }

        public void getRewardList(string deviceId, string pq, AndroidJavaProxy callback)
        {
            callback.Invoke("success", new RewardList { success = true, code = 200, rewards = data.rewards });
        }

        public void claimReward(string deviceId, string phone, string rewardCode, string pq, AndroidJavaProxy callback)
        {
            Reward reward = data.rewards.FirstOrDefault(r => r.code == rewardCode);
            Participant participant = data.players.FirstOrDefault(p => p.phone == phone);
            int cost = reward == null ? 0 : Math.Max(reward.point, 0);
            if (reward == null)
            {
                callback.Invoke("success", new Result { code = 404, message = "این جایزه نیست" });
            }
            else if (cost > (participant == null ? 0 : participant.points))
            {
                callback.Invoke("success", new Result { code = 403, message = "امتیاز شما برای این جایزه کافی نیست" });
            }
            else
            {
                if (cost > 0)
                {
                    participant.points -= cost;
                }
                callback.Invoke("success", new Result { success = true, code = 200, message = "جایزه شما: " + reward.text });
            }
        }

        public void checkInvite(string deviceId, string phone, string pq, AndroidJavaProxy callback)
        {
            List<Participant> ranking = Ranking("Month");
            Participant participant = ranking.FirstOrDefault(p => p.phone == phone) ?? new Participant();
            callback.Invoke("success", new CheckInvite { success = true, code = 200, inviteCount = participant.invites, remainedPoint = participant.points, score = participant.month, rank = (ranking.IndexOf(participant) + 1).ToString() });
        }

        public void getLeaderBoardByTime(string deviceId, string phone, string count, string timeType, string pq, AndroidJavaProxy callback)
        {
            List<Participant> ranking = Ranking(timeType);
            int myRank = ranking.FindIndex(p => p.phone == phone) + 1;
            callback.Invoke("success", new LeaderBoard
            {
                success = true,
                code = 200,
                items = ranking.Take(int.Parse(count)).Select((p, i) => new LeaderBoardItem { phone = string.IsNullOrEmpty(p.name) ? p.phone : p.name, rank = i + 1, score = p.Score(timeType) }).ToList(),
                myRank = myRank,
                myScore = myRank == 0 ? 0 : ranking[myRank - 1].Score(timeType)
            });
        }

        public void setUserName(string deviceId, string phone, string name, string pq, AndroidJavaProxy callback)
        {
            Participant participant = data.players.FirstOrDefault(p => p.phone == phone);
            if (participant == null)
            {
                participant = new Participant { phone = phone };
                data.players.Add(participant);
            }
            participant.name = name;
            callback.Invoke("success", new Result { success = true, code = 200 });
        }

        public void getMessage(string deviceId, string messageCode, string pq, AndroidJavaProxy callback)
        {
            if (data.messages.TryGetValue(messageCode, out string message))
            {
                callback.Invoke("success", new Result { success = true, code = 200, message = message });
            }
            else
            {
                callback.Invoke("error", new Result { code = 404, message = "پیامی با این کد نیست" });
            }
        }

        /// <summary>
        /// The players by that period's score, highest first.
        /// </summary>
        private List<Participant> Ranking(string timeType)
        {
            return data.players.OrderByDescending(p => p.Score(timeType)).ToList();
        }

        private class Data
        {
            public int installedVersionCode;
            public UpdateRule update;
            public Dictionary<string, string> messages;
            public List<Reward> rewards;
            public List<Participant> players;
        }

        private class UpdateRule
        {
            public int minimumVersionCode;
            public string url;
            public string title;
        }

        private class Participant
        {
            public string phone;
            public string name;
            public long points;
            public int invites;
            public long day;
            public long week;
            public long month;

            public long Score(string timeType)
            {
                return timeType == "Day" ? day : timeType == "Week" ? week : month;
            }
        }
    }
}
