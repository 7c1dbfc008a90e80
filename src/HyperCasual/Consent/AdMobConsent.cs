/*
 * Unity component that takes the player's choice on personalized ads: SetAdConsent receives a yes
 * or no and passes the class's publisher identifier to one of two private static handlers.
 */
using UnityEngine;

namespace HyperCasual.Consent
{
    public class AdMobConsent : MonoBehaviour
    {
        private const string PublisherIdentifier = "";

        #region Public Members available to Unity UI elements
        /// <summary>
        /// Called with true for personalized ads and false for non-personalized ads, and exactly
        /// one handler runs per call.
        /// </summary>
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
