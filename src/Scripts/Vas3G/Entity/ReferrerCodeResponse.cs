/*
 * Result's status fields plus one referrer code string read from getReferrerCode.
 */
namespace Scripts.Vas3G.Entity
{
    public class ReferrerCodeResponse : Result
    {
        public string ReferrerCode { get; set; }
    }
}
