/*
 * Decides whether the device is in a region that needs consent, shows a consent dialog when
 * needed, then activates analytics, ads and remote config with the resulting consent flag. Init
 * may first wait for a remote-config A/B fetch that sets the ad mediation type, showing a busy
 * indicator meanwhile; both the success and failure callbacks then call Activate. Activate either
 * shows the dialog, whose accept button records consent and continues to ActivateManagers, or
 * calls ActivateManagers directly. Answers are cached in _consent and saved encrypted in
 * PlayerPrefs under ConsentKey, and HideAll ends the flow and marks the manager initialized.
 */
using UnityEngine;

namespace HyperCasual.Consent {
    public class ConsentManager : SettingsObject<ConsentManager>, IInitializable {
        /// <summary>
        /// The single PlayerPrefs key that ConsentData is saved under and deleted from.
        /// </summary>
        const string ConsentKey = "consent";

        [System.Serializable]
        class ConsentData {
            public Ternary IsSensitiveRegionForGeisha;
            public Ternary ConsentToGeisha;
            public Ternary IsSensitiveRegionForAppLovin;
            public Ternary ConsentToAppLovin;

            public bool IsDecided {
                get {
                    // An unknown region means nothing has been decided yet.
                    if (IsSensitiveRegionForGeisha == Ternary.Undefined) {
                        return false;
                    }

                    // A sensitive region counts as decided only once a consent answer exists; a
                    // non-sensitive region counts as decided without any consent answer.
                    if (IsSensitiveRegionForGeisha == Ternary.True &&
                        ConsentToGeisha == Ternary.Undefined) {
                        return false;
                    }

                    return true;
                }
            }
        }

        [SerializeField]
        GameObject consentDialogPrefab = null;

        [Header ("Debug")]
        [SerializeField]
        bool showsDebugLog;

        [SerializeField]
        bool isSensitiveRegionForDebug = false;

        [SerializeField]
        UnityTimeSpan timeoutSpan = UnityTimeSpan.CreateFromTotalSeconds (10);

        /// <summary>
        /// Runtime state is marked NonSerialized so it is not written with the settings object's
        /// serialized data.
        /// </summary>
        [System.NonSerialized]
        ConsentData _consent;

        [System.NonSerialized]
        ConsentDialog dialog;

        [System.NonSerialized]
        bool isInitializing;

        ConsentData consent {
            get {
                // Loaded lazily on first access; if the load yields null, a fresh ConsentData is
                // used, and it is stored only when a field is later saved.
                if (_consent == null) {
                    _consent = IOUtility.PlayerPrefs.LoadEncryptedObject<ConsentData> (ConsentKey) ?? new ConsentData ();
                }
                return _consent;
            }
        }

        ConsentDialog Dialog {
            get {
                // Unity's overloaded null check also treats a destroyed dialog as null, so after
                // HideBackground destroys it the next access instantiates a fresh prefab copy.
                if (dialog == null) {
                    var go = Instantiate (consentDialogPrefab);
                    dialog = go.GetComponent<ConsentDialog> ();
                }
                return dialog;
            }
        }

        public bool IsDecided {
            get {
                return consent.IsDecided;
            }
        }

        public const string PrivacyPolicyURL = "https://www.studio.example/privacy.html";

        public const string TermsURL = "https://www.studio.example/terms.html";

        /// <summary>
        /// Resolved once and then cached: the first call decides from the debug toggle in debug
        /// builds or from SensitiveResion otherwise, saves the answer, and every later call returns
        /// the saved value.
        /// </summary>
        public bool IsSensitiveRegionForGeisha() {
            if (consent.IsSensitiveRegionForGeisha != Ternary.Undefined) {
                return consent.IsSensitiveRegionForGeisha == Ternary.True;
            }

            if (Debug.isDebugBuild) {
                consent.IsSensitiveRegionForGeisha = isSensitiveRegionForDebug ? Ternary.True : Ternary.False;
                IOUtility.PlayerPrefs.SaveEncryptedObject (ConsentKey, consent);
                return isSensitiveRegionForDebug;
            } else {
                var result = SensitiveResion.IsInSensitiveRegion ();
                consent.IsSensitiveRegionForGeisha = result ? Ternary.True : Ternary.False;
                IOUtility.PlayerPrefs.SaveEncryptedObject (ConsentKey, consent);
                return result;
            }
        }

        public Ternary IsConsentedToGeisha () {
            return consent.ConsentToGeisha;
        }

        public void Init () {
            // Does nothing outside play mode, for example when the settings object is touched in
            // the editor.
            if (!Application.isPlaying) { return; }

            // Blocks re-entry both while the asynchronous fetch path is still running and after
            // HideAll has set IsInitialized.
            if (IsInitialized || isInitializing) { return; }

            isInitializing = true;

            if (RemoteConfig.RemoteConfigManager.Exists () && RemoteConfig.RemoteConfigManager.Instance.IsABTestingForAdMediation) {
                // The indicator covers the wait for the fetch; the dialog itself, if needed, is
                // shown later by Activate.
                ShowIndicator ();
                RemoteConfig.RemoteConfigManager.Instance.AddFetchedForABTestEventListener (() => {
                    // The current mediation type's name is passed as the default value to
                    // GetString, and the resulting string is converted back with
                    // AdMediationTypeConverter.
                    var mediationString = RemoteConfig.RemoteConfigManager.Instance.GetString (RemoteConfig.RemoteConfigManager.KeyForAdMediation, Ads.AdManager.Instance.MediationType.ToString ());
                    Ads.AdManager.Instance.SetMediationType (Ads.AdMediationTypeConverter.ConvertToAdMediationType (mediationString));
                    Debug.Log ("Mediation by RemoteConfig: " + Ads.AdManager.Instance.MediationType);
                    Activate ();
                }, (_) => {
                    var mediationString = RemoteConfig.RemoteConfigManager.Instance.GetString (RemoteConfig.RemoteConfigManager.KeyForAdMediation, Ads.AdManager.Instance.MediationType.ToString ());
                    Ads.AdManager.Instance.SetMediationType (Ads.AdMediationTypeConverter.ConvertToAdMediationType (mediationString));
                    Activate ();
                });
                // Both listeners are registered before the fetch is started.
                RemoteConfig.RemoteConfigManager.Instance.FetchAsyncAndActivateForABTest ();
            } else {
                Activate ();
            }
        }

        void Activate () {
            // The dialog is shown only when the region is sensitive and the consent answer is
            // still missing; otherwise the managers start at once.
            if (IsSensitiveRegionForGeisha () && !IsDecided) {
                ShowDialogForConsentToGeisha (ActivateManagers);
                return;
            }
            ActivateManagers ();
        }

        void ShowDialogForConsentToGeisha (System.Action accepted) {
            // Listeners are added to the current Dialog instance's buttons each time this method
            // runs.
            Dialog.PlivacyPolicyButton.onClick.AddListener (() => {
                OpenPrivacyPolicy ();
            });

            Dialog.AcceptButton.onClick.AddListener (() => {
                // Consent is saved before accepted runs, so the managers see ConsentToGeisha as
                // True; the overlay is later closed by HideAll, reached through ActivateAdManager.
                SetConsentToGeisha (Ternary.True);
                accepted ();
            });

            Dialog.ShowBackgrond ();
            Dialog.ShowDialog ();
        }

        void ShowIndicator () {
            Dialog.ShowBackgrond ();
            // A duration of 0 hides the dialog at once, so only the background and spinner show
            // during the fetch.
            Dialog.HideDialog (0f);
            Dialog.ShowIndicator ();
        }

        void OpenPrivacyPolicy () {
            Application.OpenURL (PrivacyPolicyURL);
        }

        void SetConsentToGeisha (Ternary state) {
            consent.ConsentToGeisha = state;
            IOUtility.PlayerPrefs.SaveEncryptedObject (ConsentKey, consent);
            // The value is saved before this check; an Undefined state is logged as an error and
            // ends the flow through HideAll.
            if (state == Ternary.Undefined) {
                Debug.LogError ("Consent.ConsentToGeisha must not be Ternary.Undefined.");
                HideAll ();
                return;
            }
        }

        void ActivateManagers () {
            // Consent counts as given outside sensitive regions, or inside them only with an
            // explicit True; a sensitive region with False or Undefined gives false.
            var isConsentedToGeisha = !IsSensitiveRegionForGeisha () || consent.ConsentToGeisha == Ternary.True;
            // The order is analytics, then ads, then remote config; HideAll runs inside
            // ActivateAdManager, so remote config starts after IsInitialized is already set.
            ActivateAnalyticsManager (isConsentedToGeisha);
            ActivateAdManager (isConsentedToGeisha);
            ActivateRemoteConfigManager (isConsentedToGeisha);
        }

        void ActivateAnalyticsManager (bool isConsentedToGeisha) {
            Analytics.AnalyticsManager.Instance.Activate (isConsentedToGeisha);
        }

        /// <summary>
        /// The overlay is closed here and initialization marked done, with or without an ad
        /// manager.
        /// </summary>
        void ActivateAdManager (bool isConsentedToGeisha) {
            // Without an AdManager, the AdmobConsentChecker and mediation setup are both skipped.
            if (!Ads.AdManager.Exists ()) {
                HideAll ();
                return;
            }
            // The consent flag is handed to AdmobConsentChecker before InitAdMediation runs.
            AdmobConsentChecker.Instance.SetAdConsent (isConsentedToGeisha);
            Ads.AdManager.Instance.InitAdMediation ();
            HideAll ();
        }

        void ActivateRemoteConfigManager (bool isConsentedToGeisha) {
            // Another A/B fetch starts only with consent, an existing RemoteConfigManager and A/B
            // testing for mediation switched on.
            if (!isConsentedToGeisha) {
                return;
            }
            if (!RemoteConfig.RemoteConfigManager.Exists ()) {
                return;
            }
            if (!RemoteConfig.RemoteConfigManager.Instance.IsABTestingForAdMediation) {
                return;
            }
            RemoteConfig.RemoteConfigManager.Instance.FetchAsyncAndActivateForABTest ();
        }

        void HideAll () {
            // Hiding the background uses its default destroys true, so the dialog object is
            // removed and the flags below prevent Init from running the flow again.
            Dialog.HideIndicator ();
            Dialog.HideBackground ();
            isInitializing = false;
            IsInitialized = true;
        }

        void ShowLog (string message) {
            // Messages are printed only when showsDebugLog is set and the build is a debug build
            // or the editor.
            if (!showsDebugLog) {
                return;
            }

            if (!Debug.isDebugBuild && !Application.isEditor) {
                return;
            }
            Debug.Log (message);
        }

        void ResetConsentData () {
            // Clears the stored answers and ApplovinConsentChecker's state, and drops the cache so
            // the next read of consent reloads from PlayerPrefs.
            IOUtility.PlayerPrefs.DeleteEncryptedKey (ConsentKey);
            ApplovinConsentChecker.Instance.Reset ();
            _consent = null;
        }

        public void Reset () {
            // Saved data is cleared before Init runs, so a run that gets past Init's guards asks
            // for the region and consent again.
            ResetConsentData ();
            Init ();
        }
    }
}
