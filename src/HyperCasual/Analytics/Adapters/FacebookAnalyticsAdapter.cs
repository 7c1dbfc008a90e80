/*
 * Converts game analytics events into Facebook App Events naming and builds the matching parameter
 * dictionary. Send maps the event name, and each positional parameter name, through two static
 * lookup tables, and leaves unmapped names as they are. Boolean values become 1 or 0. Score-like
 * values are truncated to an int, and rating events get a fixed maximum rating.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    public class FacebookAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        /// <summary>
        /// Only these four default events are renamed to Facebook standard event names. Any other
        /// event name passes through MapName unchanged.
        /// </summary>
        static readonly Dictionary<string, string> EventNameMap =
            new()
            {
                { DefaultEventKeys.EventName.ClearStageFirst,AppEventNames.AchievedLevel},
                { DefaultEventKeys.EventName.PostRateScore,AppEventNames.Rated},
                { DefaultEventKeys.EventName.UnlockAchievement,AppEventNames.UnlockedAchievement},
                { DefaultEventKeys.EventName.CompleteTutorial,AppEventNames.CompletedTutorial},
            };

        /// <summary>
        /// AchievementId and SkinId both map to ContentID. If one event carried both, the later one
        /// in parameter order would overwrite the earlier entry in the dictionary.
        /// </summary>
        static readonly Dictionary<string, string> ParameterNameMap =
            new()
            {
                { DefaultEventKeys.ParameterName.AchievementId,AppEventParameterNames.ContentID},
                { DefaultEventKeys.ParameterName.StageName,AppEventParameterNames.Level},
                { DefaultEventKeys.ParameterName.Success,AppEventParameterNames.Success},
                { DefaultEventKeys.ParameterName.SkinId,AppEventParameterNames.ContentID},
            };

        /// <summary>
        /// Membership is checked against the original parameter key, not the mapped Facebook name.
        /// </summary>
        static readonly HashSet<string> ParamToSum = new()
        {
            DefaultEventKeys.ParameterName.Score
        };

        /// <summary>
        /// create in default setting 
        /// </summary>
        static public FacebookAnalyticsAdapter CreateDefault()
        {
            FacebookAnalyticsAdapter adapter = new FacebookAnalyticsAdapter();
            // Each default instance carries exactly one AllFilter, registered through the base
            // class before it is returned.
            adapter.AddFilter(
                new AllFilter()
            );
            return adapter;
        }

        /// <summary>
        /// Returns the mapped name, or the input itself when it is absent. For example,
        /// "stage_name" becomes AppEventParameterNames.Level, while "score" stays "score".
        /// </summary>
        private string MapName(Dictionary<string, string> map, string origin)
        {
            if (map.ContainsKey(origin))
            {
                return map[origin];
            }
            return origin;
        }

        /// <summary>
        /// Builds the Facebook Analytics event parameters.
        /// </summary>
        /// <param name="eventKey">EventKey.</param>
        /// <param name="parameters">Parameters.</param>
        override protected void Send(IEventKey eventKey, params object[] parameters)
        {
            var eventName = MapName(EventNameMap, eventKey.EventName);
            var dic = new Dictionary<string, object>();

            // ParameterNames is indexed with the same i as parameters, so the key must have at
            // least as many names as values passed.
            for (int i = 0; i < parameters.Length; i++)
            {
                var paramKey = eventKey.ParameterNames[i];
                var paramValue = parameters[i];

                // A bool becomes an integer, so Success = true is stored as 1 and false as 0.
                if (paramValue is bool)
                {
                    dic[MapName(ParameterNameMap, paramKey)] = (bool)paramValue ? 1 : 0;
                }
                else
                {
                    dic[MapName(ParameterNameMap, paramKey)] = paramValue;
                }

                if (ParamToSum.Contains(paramKey))
                {
                    int counter = 0;
                    // Float values are truncated toward zero, so 12.9f gives 12. Long values are
                    // narrowed to int under the default unchecked context, so values outside int
                    // range wrap.
                    if (paramValue is int)
                    {
                        counter += (int)paramValue;
                    }
                    else if (paramValue is float)
                    {
                        counter += (int)(float)paramValue;
                    }
                    else if (paramValue is long)
                    {
                        counter += (int)(long)paramValue;
                    }
                }
            }

            // Add throws ArgumentException if a parameter has already been mapped to
            // MaxRatingValue.
            if (eventName == AppEventNames.Rated)
            {
                //レート評価の最大値は5
                dic.Add(AppEventParameterNames.MaxRatingValue, 5);
            }
        }
    }
}
