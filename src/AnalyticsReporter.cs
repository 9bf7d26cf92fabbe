/*
 * Sends a named custom analytics event only when the model allows reporting, and while the static
 * log flag is true echoes the name and each key-value pair to the console.
 */
using System.Collections.Generic;
using GhostBuster;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsReporter : MonoBehaviour
{
    private static bool log = true;

    public static void ReportCustomEvent(string customEventName, IDictionary<string, object> eventData)
    {
        if (!Model.ReportAnalytics) return;

        Analytics.CustomEvent(customEventName, eventData);

        if (log)
        {
            Debug.Log(customEventName + " : {");
            foreach (var datum in eventData)
            {
                Debug.Log(datum);
            }
            Debug.Log("}");
        }
    }
}
