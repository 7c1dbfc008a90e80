/*
 * Forwards each event to TalkingData with its original names. Send pairs each parameter name of
 * the event key with the value at the same position, then passes the event name and that
 * dictionary to TalkingDataGA.OnEvent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Provide TalkingData Analytics
    /// </summary>
    public class TalkingdataAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        /// <summary>
        /// create TDAnalytics Instance with default settings
        /// </summary>
        static public TalkingdataAnalyticsAdapter CreateDefault()
        {
            TalkingdataAnalyticsAdapter adapter = new TalkingdataAnalyticsAdapter();
            adapter.AddFilter(
                new AllFilter()
            );
            return adapter;
        }

        protected override void Send(IEventKey eventKey, params object[] parameters)
        {
            Dictionary<string, object> jsonParams = CreateParameters(eventKey, parameters);

            SendEvent(eventKey.EventName, jsonParams);
        }

        private Dictionary<string, object> CreateParameters(IEventKey eventKey, object[] parameters)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>(eventKey.ParameterCount);
            // The loop bound is the key's ParameterCount, not parameters.Length. Fewer values than
            // names throws IndexOutOfRangeException, and extra values are ignored. If a name
            // repeats, the last value wins.
            for (int i = 0; i < eventKey.ParameterCount; i++)
            {
                dic[eventKey.ParameterNames[i]] = parameters[i];
            }
            return dic;
        }

        private void SendEvent(string eventName, Dictionary<string, object> dic)
        {
            // OnEvent is called for every event that reaches Send.
            TalkingDataGA.OnEvent(eventName, dic);
        }
    }
}
