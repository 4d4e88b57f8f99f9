/*
 * Result's status fields plus phone number, long activation code, device id, referrer code and
 * campaign flag, copied from Java getters.
 */
namespace Scripts.Vas3G.Entity
{
    public class ParticipantActivation : Result
    {
        public string PhoneNumber { get; set; }
        public long ActivationCode { get; set; }
        public string DeviceId { get; set; }
        public string ReferrerCode { get; set; }
        public bool CampaignActive { get; set; }
    }
}
