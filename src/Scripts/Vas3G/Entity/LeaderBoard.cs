/*
 * Holds a ranking reply: the caller's own rank and score, plus one LeaderBoardItem per entry
 * pairing a phone string with a rank and a score.
 */
using System.Collections.Generic;

namespace Scripts.Vas3G.Entity
{
    public class LeaderBoard : Result
    {
        public List<LeaderBoardItem> LeaderboardItems { get; set; }
        public int MyRank { get; set; }
        public long MyScore { get; set; }
    }

    public class LeaderBoardItem
    {
        public string Phone { get; set; }
        public int Rank { get; set; }
        public long Score { get; set; }
    }
}
