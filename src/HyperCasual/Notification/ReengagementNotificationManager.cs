/*
 * Schedules local re-engagement notifications from a JSON list when the app goes to the background
 * and removes them when it returns. Init runs once; when notifications are allowed or
 * enablesOnInstall is set, it initializes the notification manager, loads the config and cancels
 * anything left from a previous session. A successful load keeps the config and hooks suspend to
 * scheduling and resume to cancelling. Scheduling numbers notifications upward from IdOffset + 1
 * and saves how many it made, and cancelling walks that same range.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Dralavel;
using Debug = UnityEngine.Debug;

namespace HyperCasual.Notification
{
    /// <summary>
    /// Re-engagement notification.
    /// Call <see cref="LoadReengagementNotifications"/> when game data is needed to be initialized.
    /// </summary>
    public class ReengagementNotificationManager : SettingsObject<ReengagementNotificationManager>, IInitializable
    {
        /// <summary>
        /// Lets Init set up notifications even when the manager reports they are not allowed yet.
        /// </summary>
        [SerializeField] private bool enablesOnInstall = default;
        /// <summary>
        /// Inline JSON that the debug load path and DecodeDefaultReengagementRemoteConfigJson both
        /// read.
        /// </summary>
        [SerializeField] [Multiline(10)] private string defaultReengagementRemoteConfigJson = default;

        /// <summary>
        /// showsDebugLog only has an effect in debug builds. modeInDevelopmentBuild selects the
        /// inline JSON only when set to DefaultJson.
        /// </summary>
        [Header("Debug")]
        [SerializeField] private bool showsDebugLog = default;
        [SerializeField] private Mode modeInDevelopmentBuild = default;

        /// <summary>
        /// Valid configuration.
        /// Limit access to this property in case of exceptional bug.
        /// </summary>
        [System.NonSerialized] private ReengagementRemoteConfig reengagementConfig;
        /// <summary>
        /// Encrypted PlayerPrefs key that stores how many notifications the last scheduling pass
        /// created, not the config itself.
        /// </summary>
        private const string ReengagementRemoteConfigKey = "reengagement";
        //the offset value prevent ID collision with the local notification reminder.
        private const int IdOffset = 1000000000;

        #region Initialization

        public void Init()
        {
            if (IsInitialized) return;
            IsInitialized = true;
            // When neither condition is true, nothing is initialized and no listeners are
            // attached.
            if (UTNotifications.Manager.Instance.NotificationsAllowed() || enablesOnInstall)
            {
                // The load runs before the cancel. The cancel uses the count saved by an earlier
                // run, so notifications still pending from the last suspend are removed at
                // startup.
                InitUTNotifications(() =>
                {
                    LoadReengagementNotifications();

                    // Cancel notifications which have been scheduled.
                    HideAndCancelReengagementNotifications();
                });
            }
        }

        /// <summary>
        /// Runs inited at once when the manager is ready. Otherwise it attaches inited to
        /// OnInitialized before calling Initialize, so a completion raised during Initialize still
        /// reaches it. Each call made before the manager is ready adds another handler, and none of
        /// them are removed.
        /// </summary>
        private void InitUTNotifications(System.Action inited = null)
        {
            if (UTNotifications.Manager.Instance.Initialized)
            {
                inited?.Invoke();
            }
            else
            {
                if (inited != null)
                    UTNotifications.Manager.Instance.OnInitialized += () => inited();
                UTNotifications.Manager.Instance.Initialize(enableNotifications: true);
            }

        }

        public void LoadReengagementNotifications()
        {
            // Clearing the config and then detaching the suspend listener means a failed
            // validation leaves no path that schedules from a null or stale config.
            reengagementConfig = null;

            // In case of multiple calls, check and ignore multiple same listeners.
            SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnSuspend.RemoveListener(ScheduleReengagementNotifications);

            // This is for just local debugging, not recommend to use it as your main config.
            if (Debug.isDebugBuild && modeInDevelopmentBuild == Mode.DefaultJson)
            {
                // Only this debug path supplies a config here. In other builds, or in RemoteConfig
                // mode, the call ends with the config null and no suspend listener attached.
                var config = UnityEngine.JsonUtility.FromJson<ReengagementRemoteConfig>(defaultReengagementRemoteConfigJson);
                ValidateReengagementRemoteConfig(config);
            }
        }

        /// <summary>
        /// Returns whether it is a valid configuration.
        /// </summary>
        private bool ValidateReengagementRemoteConfig(ReengagementRemoteConfig config, bool isForCheck = false)
        {
            // If it's NOT for debugging, then you should check your remote data.
            if (config == null)
            {
                ShowLogFormat($"NO reengagement notifications.");
                return false;
            }

            // Also drops null and invalid entries from the config's own array.
            var validConfigs = config.GetValidNotifications();
            if (validConfigs.Count == 0)
            {
                ShowLogFormat($"NO valid reengagement notifications. The config may be wrong.");
                return false;
            }

            // With isForCheck the config is only checked and logged; it is not stored and no
            // listeners are attached.
            if (!isForCheck)
            {
                reengagementConfig = config;
                // A later load replaces the listeners of an earlier one instead of adding more.
                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnSuspend.RemoveListener(ScheduleReengagementNotifications);
                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnSuspend.AddListener(ScheduleReengagementNotifications);
                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnResume.RemoveListener(HideAndCancelReengagementNotifications);
                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnResume.AddListener(HideAndCancelReengagementNotifications);
                // Push notifications are switched on only once the manager reports that it is
                // initialized.
                InitUTNotifications(() =>
                {
                    UTNotifications.Manager.Instance.SetPushNotificationsEnabled(true);
                });
            }
            ShowLogFormat("{0} valid reengagement notifications. {1}", validConfigs.Count, config);

            return true;
        }

        /// <summary>
        /// Runs on suspend and needs reengagementConfig, which only a successful validation sets.
        /// Ids are numbered across all entries: with two entries repeating 3 and 1 times, the first
        /// gets 1000000001 to 1000000003, the second gets 1000000004, and 4 is saved.
        /// </summary>
        private void ScheduleReengagementNotifications()
        {
            //Build Id and Schedual notification.
            var id = 0;
            foreach (var notification in reengagementConfig.GetValidNotifications())
            {
                // IsValid is read again because it compares the schedule with the current clock
                // each time it is read.
                if (notification.IsValid)
                {
                    // process notifications count
                    for (int i = 0; i < notification.RepeatCount; i++)
                    {
                        //inscrease Id value
                        id++;
                        //make sure have the correct Id even we refreash on realtime
                        int notificationId = id + IdOffset;

                        // The i-th repeat fires i intervals after Schedule. With Schedule T, a
                        // one-hour interval and 3 repeats, the notifications fire at T, T+1h and
                        // T+2h.
                        UTNotifications.Manager.Instance.ScheduleNotification(
                                notification.Schedule.AddSeconds(notification.RepeatInterval.TotalSeconds * i),
                                notification.Title,
                                notification.Body,
                                notificationId,
                                null,
                                null,
                                notification.Badge,
                                null);

                    }
                }

            }

            // The saved value equals the number of notifications scheduled, which is the upper
            // bound the cancel loop needs.
            IOUtility.PlayerPrefs.SaveEncryptedInt(ReengagementRemoteConfigKey, id);
            ShowLogFormat($"Schedule and save {id} notifications in total.");
        }

        /// <summary>
        /// Hide and cancel previous scheduled notifications.
        /// </summary>
        private void HideAndCancelReengagementNotifications()
        {
            // With no saved count, the default -1 makes the loop run from IdOffset+1 to
            // IdOffset-1, which is zero times.
            int numberNotificatoins = IOUtility.PlayerPrefs.LoadEncryptedInt(ReengagementRemoteConfigKey, -1);
            // A saved count of 4 visits ids 1000000001 through 1000000004 and hides and cancels
            // each one.
            for (int i = IdOffset + 1; i <= IdOffset + numberNotificatoins; i++)
            {
                UTNotifications.Manager.Instance.HideNotification(i);
                UTNotifications.Manager.Instance.CancelNotification(i);
            }

            //delete the PlayerPref Key which only for Reengagement Notification
            IOUtility.PlayerPrefs.DeleteEncryptedKey(ReengagementRemoteConfigKey);
        }

        /// <summary>
        /// The same on resume, whatever the time away.
        /// </summary>
        private void HideAndCancelReengagementNotifications(System.TimeSpan away)
        {
            // Delegates to the parameterless overload, so resume and startup share the same
            // saved-count lookup and key deletion.
            HideAndCancelReengagementNotifications();
        }
        #endregion

        #region Debug Log

        /// <summary>
        /// Forwards with no arguments, so the same two debug gates apply.
        /// </summary>
        private void ShowLog(string message)
        {
            ShowLogFormat(message);
        }

        private void ShowLogFormat(string message, params object[] args)
        {
            // Both gates are needed: with the flag on, a release build still logs nothing.
            if (!showsDebugLog || !Debug.isDebugBuild) return;
            Debug.LogFormat(message, args);
        }
        #endregion

        #region Test Methods for internal test

        /// <summary>
        /// Decode "defaultReengagementRemoteConfigJson" and return whether it is valid.
        /// </summary>
        public bool DecodeDefaultReengagementRemoteConfigJson()
        {
            // decode sample Json which named as "defaultReengagementRemoteConfigJson".
            var config = UnityEngine.JsonUtility.FromJson<ReengagementRemoteConfig>(defaultReengagementRemoteConfigJson);
            // Passes isForCheck, so testing the inline JSON neither replaces the live config nor
            // attaches listeners.
            return ValidateReengagementRemoteConfig(config, isForCheck: true);
        }
        #endregion

        #region Inner Class & Enum

        /// <summary>
        /// JsonUtility fills the private notifications field by its field name, so the JSON needs
        /// an array named notifications.
        /// </summary>
        [System.Serializable]
        private class ReengagementRemoteConfig : RemoteConfig.RemoteConfigJson
        {
            [SerializeField] private ReengagementNotification[] notifications = default;

            public List<ReengagementNotification> GetValidNotifications()
            {
                // A missing array gives an empty list, which validation reports as no valid
                // notifications.
                if (notifications == null) return new List<ReengagementNotification>();
                // Overwrites the array, so entries that failed or whose schedule has passed are
                // gone for later calls and for ToString as well.
                notifications = notifications.Where(n => n != null && n.IsValid).ToArray();
                return notifications.ToList();
            }

            public override string ToString()
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendLine($"ReengagementNotifications: ");
                foreach (var n in notifications)
                {
                    sb.AppendFormat("  {0}", n);
                    sb.AppendLine();
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// One JSON entry. Its title, body, delay, badge, time and repeat strings are parsed once
        /// by Validate into the private fields below.
        /// </summary>
        [System.Serializable]
        private class ReengagementNotification
        {
            [SerializeField] private string title = default;
            [SerializeField] private string body = default;
            [SerializeField] private string delay = default;
            [SerializeField] private int badge = -1;
            [SerializeField] private string time = default;
            [SerializeField] private string repeat = default;

            /// <summary>
            /// Without a title, the body moves up to the title and a fixed text fills the body. For
            /// example, an empty title and the body "Come back" give Title "Come back" and Body
            /// "Tap to play!".
            /// </summary>
            public string Title => string.IsNullOrEmpty(title) ? body : title;
            public string Body => string.IsNullOrEmpty(title) ? "Tap to play!" : body;

            public int Badge => badge;

            /// <summary>
            /// A Delayed entry fires delay after now. A Timed entry takes the date of now plus
            /// delay, adds the time of day, and moves to the next day if that moment has passed.
            /// For example, at 22:00 with no delay and time 09:00, today's 09:00 is past, so
            /// tomorrow at 09:00 is returned.
            /// </summary>
            public System.DateTime Schedule
            {
                get
                {
                    Validate();
                    if (Type == NotificationType.Delayed)
                    {
                        return System.DateTime.Now.Add(_delay);
                    }
                    else if (Type == NotificationType.Timed)
                    {
                        var startTime = System.DateTime.Now.Add(_delay).Date.Add(_time);
                        if (startTime < System.DateTime.Now)
                        {
                            startTime = startTime.AddDays(1);
                        }
                        return startTime;
                    }
                    // Reached only for Undefined. Tick zero is never later than now, so IsValid is
                    // false.
                    return new System.DateTime(0);
                }
            }
            public System.TimeSpan RepeatInterval
            {
                get
                {
                    Validate();
                    return _repeatInterval;
                }
            }
            public int RepeatCount
            {
                get
                {
                    Validate();
                    return _repeatCount;
                }
            }
            public NotificationType Type
            {
                get
                {
                    Validate();
                    return _type;
                }
            }
            /// <summary>
            /// Recomputed on every read because it compares Schedule with the current time, so an
            /// entry can become invalid later.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    Validate();
                    return isValid && Schedule > System.DateTime.Now;
                }
            }

            /// <summary>
            /// These fields stay at zero until validated. With no repeat string, _repeatInterval
            /// stays zero but _repeatCount is 1, so only the first schedule is used.
            /// </summary>
            private System.TimeSpan _delay;
            private System.TimeSpan _time;
            private System.TimeSpan _repeatInterval;
            private int _repeatCount;
            private const char RepeatSplitter = 'x';
            private const int MaxRepeatCount = 100;
            private NotificationType _type = NotificationType.Delayed;
            private bool isValid = false;
            /// <summary>
            /// Once set, Validate returns the cached result and the strings are never parsed again.
            /// </summary>
            private bool isValidated = false;

            /// <summary>
            /// Checks the body, then the schedule, then the repeat. The first failure stops the
            /// chain and is cached as invalid, and later parts are left unparsed.
            /// </summary>
            public bool Validate()
            {
                if (isValidated) { return isValid; }

                if (!ValidateBody())
                {
                    isValid = false;
                    isValidated = true;
                    return isValid;
                }

                if (!ValidateSchedule())
                {
                    isValid = false;
                    isValidated = true;
                    return isValid;
                }

                if (!ValidateRepeat())
                {
                    isValid = false;
                    isValidated = true;
                    return isValid;
                }

                isValid = true;
                isValidated = true;
                return isValid;
            }

            private bool ValidateBody()
            {
                if (body == null) {return false; };

                // Trims the body in place, so a whitespace-only body fails and the scheduled body
                // has no leading or trailing spaces.
                body = body.Trim();

                if (body.Length <= 0) { return false; }

                return true;
            }

            private bool ValidateSchedule()
            {
                // When delay is empty, _delay stays zero. When it is given, it must parse with a
                // non-negative value, or the entry fails.
                if (!string.IsNullOrEmpty(delay))
                {
                    var timeDelay = UnityTimeSpan.Zero;
                    if (UnityTimeSpan.TryParse(delay, out timeDelay) && timeDelay.Value >= 0f)
                    {
                        _delay = timeDelay.ToTimeSpan();
                    }
                    else
                    {
                        Debug.LogWarning($"Fail to parse delay for {delay}");
                        return false;
                    }
                }

                // With no time the notification is Delayed. A time that TimeSpan.TryParse accepts,
                // such as 09:30, makes it Timed, and an unparsable time marks it Undefined and
                // invalid.
                if (string.IsNullOrEmpty(time))
                {
                    _type = NotificationType.Delayed;
                    return true;
                }

                var timeTemp = System.TimeSpan.Zero;
                if (System.TimeSpan.TryParse(time, out timeTemp))
                {
                    _time = timeTemp;
                    _type = NotificationType.Timed;
                    return true;
                }
                Debug.LogWarning($"Fail to parse time for {time}");
                _type = NotificationType.Undefined;
                return false;
            }

            private bool ValidateRepeat()
            {
                if (string.IsNullOrEmpty(repeat))
                {
                    _repeatCount = 1;
                    return true;
                }
                // Lowercasing lets an upper-case X split the string too. The part before the first
                // x is the interval and must parse with a positive value. Only the part after it
                // is read as the count, so an interval followed by x3 gives 3 notifications.
                var repeats = repeat.ToLower().Split(RepeatSplitter);
                UnityTimeSpan timeIntervalTemp;
                if (UnityTimeSpan.TryParse(repeats[0], out timeIntervalTemp) && timeIntervalTemp.Value > 0f)
                {
                    _repeatInterval = timeIntervalTemp.ToTimeSpan();
                    if (repeats.Length >= 2)
                    {
                        var count = 0;
                        // The count must be a positive integer; a non-numeric, zero or negative
                        // count fails validation.
                        if (int.TryParse(repeats[1].Trim(), out count) && (count > 0))
                        {
                            _repeatCount = count;
                        }
                        else if (count <= 0)
                        {
                            Debug.LogWarningFormat("The repeat count[{0}] is invalid", count);
                            return false;
                        }
                        else
                        {
                            Debug.LogWarning($"Fail to parse repeat count for {repeat}");
                            return false;
                        }
                    }
                    else
                    {
                        // Without an x count the entry repeats 100 times and a warning is logged.
                        _repeatCount = MaxRepeatCount;
                        Debug.LogWarningFormat("Repeat Count {0}(MaxRepeatCount) is not recomended", MaxRepeatCount);
                    }
                    return true;
                }
                else
                {
                    Debug.LogWarning($"Fail to parse repeat interval for {repeat}");
                    return false;
                }
            }

            /// <summary>
            /// Reading Type runs Validate first. An entry that fails on its body never reaches
            /// ValidateRepeat, so its RepeatCount stays 0 and even a Delayed entry prints as
            /// Undefined.
            /// </summary>
            public override string ToString()
            {
                switch (Type)
                {
                    case NotificationType.Delayed:
                        if (RepeatCount == 1)
                        {
                            return $"[Reengagement: Delayed({delay}) - {body}]";
                        }
                        else if (RepeatCount > 1)
                        {
                            return $"[Reengagement: Delayed({delay} {repeat}) - {body}]";
                        }
                        break;

                    case NotificationType.Timed:
                        if (RepeatCount == 1)
                        {
                            return $"[Reengagement: Timed({delay}+{time}) - {body}]";
                        }
                        else if (RepeatCount > 1)
                        {
                            return $"[Reengagement: Timed({delay}+{time} {repeat}) - {body}]";
                        }
                        break;

                    default:
                        break;
                }
                return $"[Reengagement: Undefined]";
            }

            public enum NotificationType
            {
                /// <summary>
                /// Undefined marks a time string that failed to parse.
                /// </summary>
                Undefined = -1,
                Delayed = 0,
                Timed = 1
            }

        }

        /// <summary>
        /// LoadReengagementNotifications acts only on DefaultJson, and only in debug builds.
        /// </summary>
        private enum Mode
        {
            DefaultJson,
            RemoteConfig
        }

        #endregion

    }
}
