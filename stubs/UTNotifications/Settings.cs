// Stand-in for UTNotifications.Settings: the plug-in's settings asset; push services are off.
using UnityEngine;

namespace UTNotifications
{
    public class Settings : ScriptableObject
    {
        static Settings instance;

        public static Settings Instance
        {
            get
            {
                if (instance == null) instance = CreateInstance<Settings>();
                return instance;
            }
        }

        public bool PushNotificationsEnabledFirebase { get; set; }
        public bool PushNotificationsEnabledAmazon { get; set; }
    }
}
