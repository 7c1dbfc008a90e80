using System;
using Dralavel;
using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual
{
    /// <summary>
    /// Tells listeners when the app goes to the background, comes back (with how long it was
    /// away) and quits. It lives across scene loads, so listeners added once stay.
    /// </summary>
    public class ApplicationStatusDetector : SingletonMonoBehaviour<ApplicationStatusDetector>
    {
        [Serializable]
        public class ResumeEvent : UnityEvent<TimeSpan>
        {
        }

        public UnityEvent OnSuspend = new UnityEvent();
        public ResumeEvent OnResume = new ResumeEvent();
        public UnityEvent OnQuit = new UnityEvent();

        private DateTime? suspendedAt;

        public static bool HasNetworkConnection()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }

        private void OnApplicationPause(bool pauses)
        {
            if (pauses)
            {
                suspendedAt = DateTime.Now;
                OnSuspend.Invoke();
            }
            else if (suspendedAt.HasValue)
            {
                var away = DateTime.Now - suspendedAt.Value;
                suspendedAt = null;
                OnResume.Invoke(away);
            }
        }

        private void OnApplicationQuit()
        {
            OnQuit.Invoke();
        }
    }
}
