/*
 * Keeps the consent state in PlayerPrefs under two integer keys: a sensitivity flag read as a
 * Ternary and a consent flag. From these it answers whether a consent indicator should still be
 * shown and whether the choice is settled. Reset deletes both keys, so every query falls back to
 * its default.
 */
using System;
using UnityEngine;

namespace HyperCasual.Consent
{
    public class ApplovinConsentChecker
    {
        private static ApplovinConsentChecker instance;
        const string KeyForSensitivity = "ApplovinSensitivity";
        const string KeyForConsent = "ApplovinConsent";
        private Action<bool> finished;

        private ApplovinConsentChecker() { }

        public static ApplovinConsentChecker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ApplovinConsentChecker();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns true when sensitivity was never stored or is Undefined, or when it is True but
        /// consent is missing or 0. A fresh install therefore returns true.
        /// </summary>
        public bool ShouldShowIndicator()
        {
            var sensitivity = (Ternary)PlayerPrefs.GetInt(KeyForSensitivity, (int)Ternary.Undefined);
            return sensitivity == Ternary.Undefined || (sensitivity == Ternary.True && PlayerPrefs.GetInt(KeyForConsent, 0) == 0);
        }

        public void Init(Action<bool> finished)
        {
            this.finished = finished;
        }

        public void SetUserConsent()
        {
        }

        /// <summary>
        /// This is the exact negation of ShouldShowIndicator, so for the same stored values the two
        /// always give opposite answers.
        /// </summary>
        public bool IsDecided()
        {
            var sensitivity = (Ternary)PlayerPrefs.GetInt(KeyForSensitivity, (int)Ternary.Undefined);
            return sensitivity != Ternary.Undefined && (sensitivity != Ternary.True || PlayerPrefs.GetInt(KeyForConsent, 0) != 0);
        }

        public void Reset()
        {
            PlayerPrefs.DeleteKey(KeyForConsent);
            PlayerPrefs.DeleteKey(KeyForSensitivity);
        }
        public string GetSensitivity()
        {
            var sensitivity = (Ternary)PlayerPrefs.GetInt(KeyForSensitivity, (int)Ternary.Undefined);
            return sensitivity.ToString();
        }
        public string GetConsent()
        {
            var consent = (Ternary)PlayerPrefs.GetInt(KeyForConsent, (int)Ternary.Undefined);
            return consent.ToString();
        }

    }

}
