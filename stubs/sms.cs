/*
 * Stand-in for the OTP SMS receiver (sms): its flag for a received code.
 */
public class sms
{
    public static bool recieved;
}
