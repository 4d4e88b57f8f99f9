/*
 * Result's status fields plus rewards. The list stays null if reading the reply failed.
 */
using System.Collections.Generic;

namespace Scripts.Vas3G.Entity
{
    public class RewardList : Result
    {
        public List<Reward> RewardDTOList { get; set; }
    }
}
