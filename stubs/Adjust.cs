/*
 * Stand-in for the attribution service (com.adjust.sdk): keeps and prints each tracked event token.
 */
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public class Adjust
    {
        public static readonly List<string> tracked = new List<string>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            tracked.Add(adjustEvent.eventToken);
            Console.WriteLine("[adjust] tracked " + adjustEvent.eventToken);
        }
    }
}
