/*
 * Stand-in for Android's android.net.Uri: the parsed text.
 */
namespace android.net
{
    public class Uri
    {
        private string text;

        public static Uri parse(string uriString)
        {
            return new Uri { text = uriString };
        }

        public override string ToString()
        {
            return text;
        }
    }
}
