/*
 * Result's status fields plus invite count, remaining points, score and rank text, filled by
 * ResponseAdapter.
 */
namespace Scripts.Vas3G.Entity
{
    public class CheckInvite : Result
    {
        public int InviteCount { get; set; }
        public long RemainedPoint { get; set; }
        public long Score { get; set; }
        public string Rank { get; set; }
    }
}
