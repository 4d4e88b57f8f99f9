/*
 * Result's status fields plus an authentication flag and phone number, given to the sign-out and
 * unsubscribe callbacks.
 */
namespace Scripts.Vas3G.Entity
{
    public class Vas3gService : Result
    {

        public bool Authenticated { get; set; }
        public string PhoneNumber { get; set; }
    }
}
