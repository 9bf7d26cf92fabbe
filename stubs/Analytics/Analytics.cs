// Stand-in for UnityEngine.Analytics (analytics service): CustomEvent keeps the event in memory.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>
        /// Only records a copy; Unity's sends it and returns AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName,
                eventData == null ? null : new Dictionary<string, object>(eventData)));
        }
    }
}
