// Stand-in for UTNotifications.Manager: local notifications are kept and logged, not shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class Manager : MonoBehaviour
    {
        /// <summary>A notification scheduled and not yet cancelled.</summary>
        public sealed class ScheduledNotification
        {
            public DateTime TriggerDateTime { get; internal set; }
            public string Title { get; internal set; }
            public string Text { get; internal set; }
            public int Id { get; internal set; }
        }

        static Manager instance;
        [NonSerialized] readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

        /// <summary>Made on first use on an object kept across scene loads, as the plug-in does.</summary>
        public static Manager Instance
        {
            get
            {
                if (instance == null || !Engine.GameObjects.Contains(instance.gameObject))
                {
                    var go = new GameObject("UTNotificationsManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Manager>();
                }
                return instance;
            }
        }

        public bool Initialized { get; private set; }
        public event Action OnInitialized;

        /// <summary>For tests: the notifications scheduled and not cancelled.</summary>
        public IReadOnlyList<ScheduledNotification> Scheduled => scheduled;

        /// <summary>
        /// startId and incrementalId are ignored here, and OnInitialized fires before this returns
        /// true.
        /// </summary>
        public bool Initialize(bool enableNotifications, int startId = 0, bool incrementalId = false)
        {
            Debug.Log($"UTNotifications: Initialize(enableNotifications: {enableNotifications})");
            Initialized = true;
            OnInitialized?.Invoke();
            return true;
        }

        /// <summary>
        /// Always true here, whatever the device's notification settings are.
        /// </summary>
        public bool NotificationsAllowed() => true;

        public void SetPushNotificationsEnabled(bool enabled) => Debug.Log($"UTNotifications: SetPushNotificationsEnabled({enabled})");

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1, ICollection<object> buttons = null)
        {
            // userData, notificationProfile and buttons are ignored and badgeNumber is only
            // logged; nothing is shown at the trigger time.
            scheduled.RemoveAll(n => n.Id == id);
            scheduled.Add(new ScheduledNotification
            {
                TriggerDateTime = triggerDateTime, Title = title, Text = text, Id = id
            });
            Debug.Log($"UTNotifications: scheduled {id} at {triggerDateTime:yyyy-MM-dd HH:mm:ss}: \"{title}\" \"{text}\" badge {badgeNumber}");
        }

        /// <summary>Hides a shown notification; nothing is shown here.</summary>
        public void HideNotification(int id) => Debug.Log($"UTNotifications: hid {id}");

        public void CancelNotification(int id)
        {
            int removed = scheduled.RemoveAll(n => n.Id == id);
            Debug.Log($"UTNotifications: cancelled {id}" + (removed == 0 ? " (not scheduled)" : ""));
        }
    }
}
