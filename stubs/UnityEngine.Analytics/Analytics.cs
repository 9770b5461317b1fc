// Stand-in for the Unity Analytics service (UnityEngine.Analytics): events are recorded in memory, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        InvalidData
    }

    public class AnalyticsEventRecord
    {
        public readonly string userId;
        public readonly string name;
        public readonly Dictionary<string, object> data;

        public AnalyticsEventRecord(string userId, string name, Dictionary<string, object> data)
        {
            this.userId = userId;
            this.name = name;
            this.data = data;
        }
    }

    public static class Analytics
    {
        public static readonly List<AnalyticsEventRecord> RecordedEvents = new List<AnalyticsEventRecord>();

        public static string UserId { get; private set; }

        public static AnalyticsResult SetUserId(string userId)
        {
            UserId = userId;
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;

            Dictionary<string, object> data = eventData == null
                ? new Dictionary<string, object>()
                : new Dictionary<string, object>(eventData);
            RecordedEvents.Add(new AnalyticsEventRecord(UserId, customEventName, data));
            return AnalyticsResult.Ok;
        }
    }
}
