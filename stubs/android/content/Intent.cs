/*
 * Stand-in for Android's android.content.Intent, as the share sheet takes it: an action, a type
 * and extras; a chooser wraps the intent with its title.
 */
using System.Collections.Generic;

namespace android.content
{
    public class Intent
    {
        public const string ACTION_SEND = "android.intent.action.SEND";
        public const string EXTRA_STREAM = "android.intent.extra.STREAM";
        public const string EXTRA_TEXT = "android.intent.extra.TEXT";
        public const string EXTRA_SUBJECT = "android.intent.extra.SUBJECT";

        public string action;
        public string type;
        public readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        public Intent target;
        public string chooserTitle;

        public Intent setAction(string action)
        {
            this.action = action;
            return this;
        }

        public Intent putExtra(string name, object value)
        {
            extras[name] = value;
            return this;
        }

        public Intent setType(string type)
        {
            this.type = type;
            return this;
        }

        public static Intent createChooser(Intent target, string title)
        {
            return new Intent { target = target, chooserTitle = title };
        }
    }
}
