/*
 * Holds one-time initialisation state for several analytics back ends behind a lazily created
 * singleton. Setting UserId pushes the id to the Firebase and Unity helpers. The Firebase helpers
 * log an error unless InitFirebaseAnalytics has already set its flag. TalkingData initialisation
 * starts the SDK once and registers the device id as an anonymous account. The deferred deeplink
 * callback inspects attribution data and, for non-organic first sessions, passes a campaign value
 * to the Firebase campaign helper.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// Provide initialization of each analytics service.
    /// </summary>
    public class AnalyticsServices
    {

        /// <summary>
        /// The ??= operator creates the instance on first access and returns the same one after
        /// that.
        /// </summary>
        public static AnalyticsServices Instance => instance ??= new AnalyticsServices();
        private static AnalyticsServices instance;

        /// <summary>
        /// Looked up first in the deeplink data. The deferred deeplink URL is used only when this
        /// key is missing or empty.
        /// </summary>
        const string CampaignIdPropertyName = "campaign_id";

        string userId = string.Empty;
        public string UserId
        {
            get => userId;
            // The field is stored before the helpers run, so the getter returns the new id even
            // when the Firebase helper logs its error.
            set
            {
                userId = value;
                SetFirebaseAnalyticsUserId(userId);
                SetUnityAnalyticsUserId(userId);
            }
        }

        public bool IsInited => true;
        public bool IsTenjinInited { get; private set; }

        private const string TenjinAPIKey = "";

        public void InitTenjin(bool isConsented)
        {
        }

        public void SetDeeplink()
        {
            // Logs only when both conditions hold: not initialised and not a debug build.
            if (!IsInited && !Debug.isDebugBuild)
            {
                Debug.LogError("Both Tenjin & Firebase must be inited.");
            }
        }

        /// <summary>
        /// Example: {"is_first_session":"True", "ad_network":"facebook", "campaign_id":""} counts
        /// as a first session, because the comparison ignores case. It is not organic, and because
        /// campaign_id is empty, deferred_deeplink_url is tried next. When is_first_session is
        /// missing or is not "true", nothing is set.
        /// </summary>
        void DeferredDeeplinkCallback(Dictionary<string, string> data)
        {
            bool isFirstSession = false;
            bool isOrganic = false;
            IfNotEmpty(data, "is_first_session", value => isFirstSession = value.ToLower() == "true");
            if (isFirstSession)
            {   //1st sessionである場合にアプリが立ち上ってきたわけだから、アフィリエイトの条件当てはめを行える
                IfNotEmpty(data, "ad_network", value => isOrganic = value.ToLower() == "organic");
                if (!isOrganic)
                {
                    if (!IfNotEmpty(data, CampaignIdPropertyName, SetFirebaseAdCampaignProperty))
                    {
                        IfNotEmpty(data, "deferred_deeplink_url", SetFirebaseAdCampaignProperty);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the action only for a key that is present with a non-empty value. The returned flag
        /// tells the caller whether that happened, which drives the campaign-id fallback.
        /// </summary>
        private bool IfNotEmpty(Dictionary<string, string> data, string key, System.Action<string> action)
        {
            if (data.TryGetValue(key, out var value) && !string.IsNullOrEmpty(value))
            {
                action.Invoke(value);
                return true;
            }
            return false;
        }

        #region Firebase
        public bool IsFirebaseAnalyticsInited { get; private set; }

        /// <summary>
        /// Repeat calls return at once, so the flag is set only once.
        /// </summary>
        public void InitFirebaseAnalytics(bool isConsented)
        {
            if (IsFirebaseAnalyticsInited)
            {
                return;
            }
            IsFirebaseAnalyticsInited = true;
        }

        private void SetFirebaseAnalyticsUserId(string userId)
        {
            if (!IsFirebaseAnalyticsInited)
            {
                Debug.LogError("Firebase must be inited.");
            }
        }

        private void SetFirebaseFirstOpenProperty()
        {
            Debug.LogError("Firebase must be inited.");
        }

        private void SetFirebaseAdCampaignProperty(string campaignId)
        {
            if (!IsFirebaseAnalyticsInited)
            {
                Debug.LogError("Firebase must be inited.");
            }
        }
        #endregion

        #region Talkingdata
        public bool IsTalkingdataAnalyticsInited { get; private set; }
        const string TalkingdataAppID = "YOUR_TALKINGDATA_APP_ID";
        const string TalkingdataChannelID = "TalkingData";

        /// <summary>
        /// The flag is set before OnStart. If OnStart throws, later calls still return early and do
        /// not retry.
        /// </summary>
        public void InitTalkingdataAnalytics(bool isConsented)
        {
            if (IsTalkingdataAnalyticsInited)
            {
                return;
            }
            IsTalkingdataAnalyticsInited = true;

            TalkingDataGA.OnStart(TalkingdataAppID, TalkingdataChannelID);
            // The account is set after OnStart, using the TalkingData device id as an anonymous
            // account.
            TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId()).SetAccountType(AccountType.ANONYMOUS);
        }
        #endregion

        #region Facebook
        public const string DemoFacebookAppId = "";
        /// <summary>
        /// Returns true in every case.
        /// </summary>
        public bool IsValidFacebookAnalyticsSettings
        {
            get
            {
                return 
                    true;
            }
        }

        /// <summary>
        /// Initializes the facebook analytics.
        /// </summary>
        public void InitFacebookAnalytics()
        {
        }
        #endregion


        #region Unity
        private void SetUnityAnalyticsUserId(string userId)
        {
        }
        #endregion
    }
}
