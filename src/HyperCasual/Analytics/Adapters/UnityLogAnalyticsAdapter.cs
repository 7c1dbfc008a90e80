/*
 * Logs every event through Unity's Debug log. The constructor adds an AllFilter, and Send formats
 * the event name and each parameter name with the value at the same position.
 */
using System.Linq;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Writes every event it is sent to the Unity log.
    /// </summary>
    public class UnityLogAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        public UnityLogAnalyticsAdapter()
        {
            AddFilter(new AllFilter());
        }

        protected override void Send(IEventKey eventKey, params object[] parameters)
        {
            // Pairs by index: names [key, unit] with parameters ["x"] print "key=x, unit=", and
            // any values beyond the names are dropped.
            var pairs = eventKey.ParameterNames.Select((name, i) => $"{name}={(i < parameters.Length ? parameters[i] : null)}");
            Debug.LogFormat("[Analytics] {0}({1})", eventKey.EventName, string.Join(", ", pairs));
        }
    }
}
