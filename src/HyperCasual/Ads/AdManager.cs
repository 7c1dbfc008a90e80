/*
 * Runs the game's ads through one mediation, chosen from a serialized list by type and current
 * platform. InitAdMediation must run first; until then interstitials whose condition holds report
 * an error, and rewarded videos report not loaded. Each show stores its key and callbacks in
 * fields, and the mediation's events find them there. A null key means nothing is showing, so the
 * handlers ignore stray events. Show times and the game count are saved as encrypted ints in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HyperCasual.Analytics;
using HyperCasual.Conditions;
using HyperCasual.User;
using UnityEngine;

namespace HyperCasual.Ads
{
    /// <summary>
    /// Shows the game's ads through the mediation of the chosen type: interstitials only when the
    /// condition of their key holds, and rewarded videos. Keeps when the last ones were shown in
    /// the encrypted PlayerPrefs and sends the ad events.
    /// </summary>
    public class AdManager : SettingsObject<AdManager>
    {
        const string LastInterstitialTimeKey = "AdManager.LastInterstitialTime";
        const string TotalGamesOnLastInterstitialKey = "AdManager.TotalGamesOnLastInterstitial";
        const string LastRewardSuccessTimeKey = "AdManager.LastRewardSuccessTime";
        /// <summary>
        /// The key used when a rewarded video is shown without one of its own.
        /// </summary>
        const string DefaultRewardKey = "Default";

        [SerializeField] AdMediationType mediationType = AdMediationType.Oppo;
        [SerializeField] bool usesBanner = true;
        [SerializeField] bool usesInterstitial = true;
        [SerializeField] bool usesRewardBasedVideo = true;
        [SerializeField] List<OppoAdMediation> oppoAdMediations = new List<OppoAdMediation>();

        /// <summary>
        /// Runtime-only state, not serialized with the settings asset.
        /// </summary>
        [NonSerialized] AdMediation mediation;
        [NonSerialized] Dictionary<string, Condition> conditions = new Dictionary<string, Condition>();

        /// <summary>
        /// Non-null only between a started interstitial and its hidden or failed event.
        /// </summary>
        [NonSerialized] string interstitialKey;
        [NonSerialized] Action onInterstitialClosed;
        [NonSerialized] Action<string> onInterstitialError;

        [NonSerialized] string rewardKey;
        /// <summary>
        /// Set by the first reward event, so later duplicates are ignored and the end event can
        /// report whether a reward came.
        /// </summary>
        [NonSerialized] bool isRewarded;
        [NonSerialized] Action<AdReward> onRewarded;
        [NonSerialized] Action<string> onRewardError;

        public AdMediationType MediationType => mediationType;
        public bool UsesBanner => usesBanner;
        public bool UsesInterstitial => usesInterstitial;
        public bool UsesRewardBasedVideo => usesRewardBasedVideo;

        /// <summary>
        /// Takes effect only if called before InitAdMediation, which returns early once a mediation
        /// exists.
        /// </summary>
        public void SetMediationType(AdMediationType type)
        {
            mediationType = type;
        }

        /// <summary>
        /// Starts, once, a copy of the mediation held for the type and this platform, listening to
        /// it before its SDK starts.
        /// </summary>
        public void InitAdMediation()
        {
            if (mediation != null) return;

            // The first entry matching both the chosen type and the running platform, such as
            // Android, is used.
            var held = oppoAdMediations.FirstOrDefault(m => m.Type == mediationType && m.Platform == Application.platform);
            if (held == null)
            {
                Debug.LogWarningFormat("AdManager: no {0} mediation for {1}.", mediationType, Application.platform);
                return;
            }
            // Trim and all the subscriptions apply to the object Clone returns, not to the list
            // entry.
            mediation = held.Clone();
            mediation.Trim();
            // Subscribing before InitSdk means events raised while the SDK starts are not missed.
            Listen();
            mediation.InitSdk();
        }

        void Listen()
        {
            // Banner events go straight to analytics with the unit id; unlike the other events,
            // they do not depend on a stored key.
            mediation.OnBannerLoaded += unitId => AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ShowBannerKey, unitId);
            mediation.OnBannerClicked += unitId => AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ClickBannerKey, unitId);
            mediation.OnInterstitialClicked += OnInterstitialClicked;
            mediation.OnInterstitialHidden += OnInterstitialHidden;
            mediation.OnInterstitialFalied += OnInterstitialFailed;
            mediation.OnRewardedAdClicked += OnRewardedAdClicked;
            mediation.OnRewardedAdReceivedReward += OnRewardedAdReceivedReward;
            mediation.OnRewardedAdHidden += OnRewardedAdHidden;
            mediation.OnRewardedAdFailed += OnRewardedAdFailed;
        }

        #region Interstitial
        public void SetConditionToShow(string key, Condition condition)
        {
            conditions[key] = condition;
        }

        /// <summary>
        /// A key with no condition of its own takes the default one.
        /// </summary>
        Condition GetConditionToShow(string key)
        {
            // Keys without their own condition get a newly built default condition on every call.
            return conditions.TryGetValue(key, out var condition) ? condition : DefaultConditionFactory.CreateDefaultConditionToShowInterstitalAds();
        }

        /// <summary>
        /// When the key's condition does not hold, onClosed is called at once and no ad shows.
        /// Otherwise onClosed follows the ad, or onError tells why none could show.
        /// </summary>
        public void ShowInterstitialWithKey(string key, Action onClosed, Action<string> onError)
        {
            // Turning interstitials off counts as an unmet condition: onClosed runs at once, so
            // the caller's flow goes on.
            if (!usesInterstitial || !GetConditionToShow(key).IsSatisfied())
            {
                onClosed?.Invoke();
                return;
            }
            // This covers a mediation that was never initialised or found, as well as an ad that
            // has not loaded.
            if (mediation == null || !mediation.IsInterstitialLoaded)
            {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.NotLoadedInterstitialAdKey, key);
                onError?.Invoke("Interstitial not loaded");
                return;
            }

            // Stored before showing, so the hidden and failed handlers can find them.
            interstitialKey = key;
            onInterstitialClosed = onClosed;
            onInterstitialError = onError;
            // The time and game count are saved when the show starts, before its outcome is known,
            // so a failed show is recorded too.
            SaveNow(LastInterstitialTimeKey);
            IOUtility.PlayerPrefs.SaveEncryptedInt(TotalGamesOnLastInterstitialKey, UserDataManager.Instance.GetTotalGames());
            AnalyticsManager.Instance.SendEvent(DefaultEventKeys.StartInterstitialAdKey, key);
            mediation.ShowInterstitial();
        }

        void OnInterstitialClicked(string unitId)
        {
            if (interstitialKey == null) return;
            AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ClickInterstitialAdKey, interstitialKey);
        }

        void OnInterstitialHidden(string unitId)
        {
            if (interstitialKey == null) return;
            AnalyticsManager.Instance.SendEvent(DefaultEventKeys.EndInterstitialAdKey, interstitialKey);
            // The callback is taken and the state cleared before the call, so a callback that
            // starts another interstitial keeps its new state.
            var closed = onInterstitialClosed;
            ClearInterstitial();
            closed?.Invoke();
        }

        void OnInterstitialFailed(string unitId, string error)
        {
            if (interstitialKey == null) return;
            // Same order as in the hidden handler: clear the state first, then call.
            var failed = onInterstitialError;
            ClearInterstitial();
            failed?.Invoke(error);
        }

        void ClearInterstitial()
        {
            interstitialKey = null;
            onInterstitialClosed = null;
            onInterstitialError = null;
        }
        #endregion

        #region RewardBasedVideo
        public bool IsRewardBasedVideoLoaded()
        {
            return usesRewardBasedVideo && mediation != null && mediation.IsRewardedAdLoaded;
        }

        public void ShowRewardBasedVideo(Action<AdReward> onRewarded, Action<string> onError)
        {
            ShowRewardBasedVideoWithKey(DefaultRewardKey, onRewarded, onError);
        }

        /// <summary>
        /// onRewarded comes with the network's reward. onError comes when no video is loaded, when
        /// it fails, or when it closes without a reward.
        /// </summary>
        public void ShowRewardBasedVideoWithKey(string key, Action<AdReward> onRewarded, Action<string> onError)
        {
            // Also false when rewarded videos are turned off, so the caller gets the not-loaded
            // error.
            if (!IsRewardBasedVideoLoaded())
            {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.NotLoadedRewardAdKey, key);
                onError?.Invoke("Rewarded video not loaded");
                return;
            }

            rewardKey = key;
            // Reset for each show, so a reward from an earlier video cannot count.
            isRewarded = false;
            this.onRewarded = onRewarded;
            onRewardError = onError;
            AnalyticsManager.Instance.SendEvent(DefaultEventKeys.StartRewardAdKey, key);
            mediation.ShowRewardedAd();
        }

        void OnRewardedAdClicked(string unitId)
        {
            if (rewardKey == null) return;
            AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ClickRewardAdKey, rewardKey);
        }

        void OnRewardedAdReceivedReward(string unitId, AdReward reward)
        {
            // Duplicate reward events for one show are ignored.
            if (rewardKey == null || isRewarded) return;
            isRewarded = true;
            SaveNow(LastRewardSuccessTimeKey);
            var rewarded = onRewarded;
            // The callbacks are dropped but rewardKey stays. The later hidden event therefore
            // still sends the end event with isRewarded true, and its error callback is null, so
            // no error follows a reward.
            onRewarded = null;
            onRewardError = null;
            rewarded?.Invoke(reward);
        }

        void OnRewardedAdHidden(string unitId)
        {
            if (rewardKey == null) return;
            // The end event carries whether a reward arrived during this show.
            AnalyticsManager.Instance.SendEvent(DefaultEventKeys.EndRewardAdKey, rewardKey, isRewarded);
            var failed = onRewardError;
            ClearReward();
            // Without an earlier reward, the caller gets "Closed without reward".
            failed?.Invoke("Closed without reward");
        }

        void OnRewardedAdFailed(string unitId, string error)
        {
            // A failure clears the key, so a hidden event after it is ignored.
            if (rewardKey == null) return;
            var failed = onRewardError;
            ClearReward();
            failed?.Invoke(error);
        }

        void ClearReward()
        {
            rewardKey = null;
            onRewarded = null;
            onRewardError = null;
        }
        #endregion

        #region Records
        /// <summary>
        /// With no interstitial shown yet, the span is as long as can be.
        /// </summary>
        public TimeSpan GetTimeSpanFromLastInterstitial()
        {
            return GetTimeSpanFrom(LastInterstitialTimeKey);
        }

        public TimeSpan GetTimeSpanFromLastRewardSuccess()
        {
            return GetTimeSpanFrom(LastRewardSuccessTimeKey);
        }

        /// <summary>
        /// UserDataManager's total games when the last interstitial showed, 0 before the first.
        /// </summary>
        public int GetTotalGamesOnLastInterstitial()
        {
            return IOUtility.PlayerPrefs.LoadEncryptedInt(TotalGamesOnLastInterstitialKey, 0);
        }

        /// <summary>
        /// Times are kept in Unix seconds; 0 means never.
        /// </summary>
        static TimeSpan GetTimeSpanFrom(string key)
        {
            var seconds = IOUtility.PlayerPrefs.LoadEncryptedInt(key, 0);
            // A time saved 1,000 seconds ago gives a span of about 16 minutes 40 seconds. A stored
            // 0 or a missing key gives TimeSpan.MaxValue.
            return seconds == 0 ? TimeSpan.MaxValue : DateTimeOffset.UtcNow - DateTimeOffset.FromUnixTimeSeconds(seconds);
        }

        static void SaveNow(string key)
        {
            // The Unix seconds are cast to int before saving.
            IOUtility.PlayerPrefs.SaveEncryptedInt(key, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
        #endregion
    }
}
