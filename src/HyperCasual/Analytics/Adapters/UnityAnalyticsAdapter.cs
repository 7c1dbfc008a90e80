/*
 * Builds a name-to-value dictionary from an event key and its positional values, in the same way
 * the TalkingData adapter does. Send skips building it when no values are passed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Provide Unity Analytics
    /// </summary>
    public class UnityAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        /// <summary>
        /// create UnityAnalytics Instance with default settings
        /// </summary>
        static public UnityAnalyticsAdapter CreateDefault()
        {
            UnityAnalyticsAdapter unityAnalyticsAdapter = new UnityAnalyticsAdapter();
            unityAnalyticsAdapter.AddFilter(
                new AllFilter()
            );
            return unityAnalyticsAdapter;
        }

        protected override void Send(IEventKey eventKey, params object[] parameters)
        {
            // Events with no parameters, such as Play10TimesKey, never reach CreateParameters.
            if (parameters.Length > 0)
            {
                Dictionary<string, object> jsonParams = CreateParameters(eventKey, parameters);
            }

        }

        private Dictionary<string, object> CreateParameters(IEventKey eventKey, object[] parameters)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>(eventKey.ParameterCount);
            // Iterates over the key's ParameterCount. If fewer values are supplied than names,
            // parameters[i] throws. If more are supplied, the surplus is ignored.
            for (int i = 0; i < eventKey.ParameterCount; i++)
            {
                dic[eventKey.ParameterNames[i]] = parameters[i];
            }
            return dic;
        }
    }
}
