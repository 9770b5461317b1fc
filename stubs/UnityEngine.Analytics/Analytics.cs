// Stand-in for the Unity Analytics service (UnityEngine.Analytics): events are recorded in memory, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public class AnalyticsEventRecord
    {
        public readonly string userId;
        public readonly string name;
        public readonly IDictionary<string, object> data;

        public AnalyticsEventRecord(string userId, string name, IDictionary<string, object> data)
        {
            this.userId = userId;
            this.name = name;
            this.data = data;
        }
    }

    public static class Analytics
    {
        public static readonly List<AnalyticsEventRecord> RecordedEvents = new List<AnalyticsEventRecord>();

        private static string userId;

        public static AnalyticsResult SetUserId(string userId)
        {
            Analytics.userId = userId;
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            RecordedEvents.Add(new AnalyticsEventRecord(userId, customEventName, eventData));
            // Always Ok here, whereas Unity Analytics can also return results such as
            // NotInitialized or AnalyticsDisabled.
            return AnalyticsResult.Ok;
        }
    }
}
