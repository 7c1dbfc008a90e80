/*
 * A lazily created singleton that fans every event out to a list of adapters. Debug builds get
 * only the Unity log adapter. Release builds add a default TalkingData adapter after it, and
 * adapters are called in that order. Activate starts the SDKs that need consent, then asks
 * AnalyticsServices to handle deeplinks.
 */
using System;
using System.Collections.Generic;
using HyperCasual.Analytics.Adapters;
using UnityEngine;

namespace HyperCasual.Analytics
{
    public class AnalyticsManager : AnalyticsAdapter
    {
        /// <summary>
        /// The build type is checked only on first access, and the resulting adapter set stays
        /// fixed for the life of the instance.
        /// </summary>
        static public AnalyticsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    if (Debug.isDebugBuild)
                    {
                        instance = CreateForDebug();
                    }
                    else
                    {
                        instance = CreateForRelease();
                    }
                }

                return instance;
            }
        }

        private static AnalyticsManager instance;

        /// <summary>
        /// Insertion order is the order in which _SendEvent calls the adapters.
        /// </summary>
        private List<AnalyticsAdapter> adapters = new();

        public bool IsActivated
        {
            get;
            protected set;
        }

        /// <summary>
        /// TalkingData is initialised with the consent flag, and InitTalkingdataAnalytics returns
        /// early on a repeat call. For the log adapter this branch only writes a log line.
        /// SetDeeplink runs once after the loop, whatever adapters are present.
        /// </summary>
        public void Activate(bool isConsented)
        {
            foreach (var adapter in adapters)
            {
                if (adapter is TalkingdataAnalyticsAdapter)
                {
                    AnalyticsServices.Instance.InitTalkingdataAnalytics(isConsented);
                }
                else if (!(adapter is UnityAnalyticsAdapter) && adapter is UnityLogAnalyticsAdapter)
                {
                    Debug.Log("Initizalize AnalyticsServices.");
                }
            }

            AnalyticsServices.Instance.SetDeeplink();
        }

        private static AnalyticsManager CreateForRelease()
        {
            AnalyticsManager analyticsManager = new AnalyticsManager();

            analyticsManager.AddAdapter(new UnityLogAnalyticsAdapter());
            analyticsManager.AddAdapter(TalkingdataAnalyticsAdapter.CreateDefault());

            return analyticsManager;
        }

        private static AnalyticsManager CreateForDebug()
        {
            AnalyticsManager analyticsManager = new AnalyticsManager();

            analyticsManager.AddAdapter(new UnityLogAnalyticsAdapter());

            return analyticsManager;
        }

        /// <summary>
        /// Accepts any IAdapter but keeps only AnalyticsAdapter instances. Anything else is dropped
        /// without an error.
        /// </summary>
        private void AddAdapter(IAdapter adapter)
        {
            if (adapter is AnalyticsAdapter analyticsAdapter)
            {
                adapters.Add(analyticsAdapter);
            }
        }

        /// <summary>
        /// List.Remove removes only the first matching entry, and does nothing if the adapter is
        /// not registered.
        /// </summary>
        private void RemoveAdapter(IAdapter adapter)
        {
            if (adapter is AnalyticsAdapter analyticsAdapter)
            {
                adapters.Remove(analyticsAdapter);
            }
        }

        /// <summary>
        /// Returns true if at least one adapter reports success. Results are OR-ed without
        /// short-circuiting, so every adapter still receives the event: false then true gives true.
        /// An adapter that throws is logged with its type and contributes nothing to the result,
        /// and later adapters still run.
        /// </summary>
        internal protected override bool _SendEvent(IEventKey eventKey, params object[] parameters)
        {
            bool result = false;

            foreach (AnalyticsAdapter adapter in adapters)
            {
                try
                {
                    result |= adapter._SendEvent(eventKey, parameters);
                }
                catch (Exception exception)
                {
                    Debug.LogWarningFormat(
                            "Fail to send event:{0} @ {1}",
                            eventKey,
                            adapter.GetType());

                    Debug.LogWarning(exception);
                }
            }

            return result;
        }
    }
}
