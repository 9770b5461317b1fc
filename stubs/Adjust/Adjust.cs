// Stand-in for the Adjust SDK (com.adjust.sdk): tracked events are recorded in memory, nothing is sent.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        /// <summary>
        /// Token discarded; Adjust's keeps it.
        /// </summary>
        public AdjustEvent(string eventToken)
        {
        }
    }

    public static class Adjust
    {
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            TrackedEvents.Add(adjustEvent);
        }
    }
}
