/*
 * Does the same consent routing as the MonoBehaviour version, but as a plain object reached
 * through a lazily created shared instance instead of a scene component. SetAdConsent chooses the
 * personalized or non-personalized handler from its flag and passes the publisher identifier to
 * it.
 */
using UnityEngine;

namespace HyperCasual.Consent
{
    public class AdmobConsentChecker
    {
        /// <summary>
        /// Creates the single instance on the first read and returns that same object on every
        /// later read.
        /// </summary>
        public static AdmobConsentChecker Instance
        {
            get
            {
                if (instance == null) { instance = new AdmobConsentChecker(); }
                return instance;
            }
        }
        private static AdmobConsentChecker instance;

        private const string PublisherIdentifier = "";
        /// <summary>
        /// Private so that Instance is the only way to get an object.
        /// </summary>
        private AdmobConsentChecker() { }

        #region Public Members available to Unity UI elements

        public void SetAdConsent(bool personalized)
        {
            if (personalized)
            {
                _setAdMobPersonalized(PublisherIdentifier);
            }
            else
            {
                _setAdMobNonPersonalized(PublisherIdentifier);
            }
        }
        #endregion

        private static AndroidJavaObject context
        {
            get
            {
                return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        private static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        private static void _setAdMobPersonalized(string publisherIdentifier)
        {
        }

        private static void _setAdMobNonPersonalized(string publisherIdentifier)
        {
        }
    }
}
