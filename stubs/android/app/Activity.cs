/*
 * Stand-in for Android's android.app.Activity: startActivity stands in for the share sheet; it
 * prints the chooser's title and the intent's action, type and extras, and keeps the last intent.
 */
using System;
using android.content;

namespace android.app
{
    public class Activity
    {
        public Intent lastIntent;

        public void startActivity(Intent intent)
        {
            lastIntent = intent;
            Intent shared = intent.target ?? intent;
            Console.WriteLine("[share sheet] " + intent.chooserTitle + " " + shared.action + " " + shared.type);
            foreach (var extra in shared.extras)
            {
                Console.WriteLine("  " + extra.Key + ": " + extra.Value);
            }
        }
    }
}
