/*
 * Adapter that forwards the base calls to OppoAdAndroid and turns the OppoAdManager callbacks into
 * the base Emit methods, so the base flags and events follow the provider. InitSdk subscribes the
 * callbacks and then initializes the banner, interstitial and rewarded ads. The Load methods and
 * the banner Show, Hide and Destroy methods have empty bodies. Only the interstitial and rewarded
 * Show methods call the provider after initialization.
 */
using System;
using UnityEngine;

namespace HyperCasual.Ads
{
    [Serializable]
    class OppoAdMediation : AdMediation
    {
        public override void InitSdk()
        {
            Debug.Log("OppoAdMediation:InitSdk");
            // Subscribing before the Init calls means any callback raised after them already
            // reaches the Emit methods. Each InitSdk call adds another set of handlers, so calling
            // it twice raises every event twice.
            SetCallbacks();
            InitBanner();
            InitInterstitial();
            InitRewardedAd();
        }

        /// <summary>
        /// Each lambda captures this instance, so the OppoAdManager events, reached through the
        /// type name, keep the instance reachable after nothing else refers to it.
        /// </summary>
        private void SetCallbacks()
        {
            // The banner height argument is dropped; only unitId is passed on.
            OppoAdManager.OnAdLoadedEvent += (unitId, height) => { EmitBannerLoadedEvent(unitId); };
            OppoAdManager.OnAdClickedEvent += (unitId) => { EmitBannerClickedEvent(unitId); };
            OppoAdManager.OnAdFailedEvent += (unitId, error) => { EmitBannerFailedEvent(unitId, "Failed:" + error); };
            OppoAdManager.OnInterstitialLoadedEvent += (unitId) => { EmitInterstitialLoadedEvent(unitId); };
            OppoAdManager.OnInterstitialShownEvent += (unitId) => { EmitInterstitialShownEvent(unitId); };
            OppoAdManager.OnInterstitialClickedEvent += (unitId) => { EmitInterstitialClickedEvent(unitId); };
            OppoAdManager.OnInterstitialDismissedEvent += (unitId) => { EmitInterstitialHiddenEvent(unitId); };
            // The error text gets a prefix for its source (Failed:, FailedToPlay: or Expired), so
            // handlers can tell the sources apart even though each one goes through the same
            // failed event.
            OppoAdManager.OnInterstitialFailedEvent += (unitId, error) => { EmitInterstitialFailedEvent(unitId, "Failed:" + error); };
            // An expired interstitial is reported as a failure, which also clears the loaded and
            // shown flags.
            OppoAdManager.OnInterstitialExpiredEvent += (unitId) => { EmitInterstitialFailedEvent(unitId, "Expired"); };
            OppoAdManager.OnRewardedVideoLoadedEvent += (unitId) => { EmitRewardedAdLoadedEvent(unitId); };
            OppoAdManager.OnRewardedVideoShownEvent += (unitId) => { EmitRewardedAdShownEvent(unitId); };
            OppoAdManager.OnRewardedVideoClickedEvent += (unitId) => { EmitRewardedAdClickedEvent(unitId); };
            // label and amount are wrapped in a new AdReward on each callback.
            OppoAdManager.OnRewardedVideoReceivedRewardEvent += (unitId, label, amount) => { EmitRewardedAdReceivedRewardEvent(unitId, new AdReward(label, amount)); };
            OppoAdManager.OnRewardedVideoClosedEvent += (unitId) => { EmitRewardedAdHiddenEvent(unitId); };
            OppoAdManager.OnRewardedVideoFailedEvent += (unitId, error) => { EmitRewardedAdFailedEvent(unitId, "Failed:" + error); };
            OppoAdManager.OnRewardedVideoFailedToPlayEvent += (unitId, error) => { EmitRewardedAdFailedEvent(unitId, "FailedToPlay:" + error); };
            OppoAdManager.OnRewardedVideoExpiredEvent += (unitId) => { EmitRewardedAdFailedEvent(unitId, "Expired"); };
        }
        


        public override void InitBanner()
        {
            // The banner is shown during initialization, so the banner flags change only through
            // the loaded and failed events.
            OppoAdAndroid.ShowBanner();
        }

        public override void LoadBanner(AdPosition position)
        {
			//do nothing
        }

        public override void ShowBanner()
        {
			//do nothing
        }

        public override void HideBanner()
        {
			//do nothing
        }

        /// <summary>
        /// The body is empty, so the DestroyBanner call inside EmitBannerFailedEvent has no effect
        /// here.
        /// </summary>
        public override void DestroyBanner()
        {
			//do nothing
        }

        public override void InitInterstitial()
        {
            OppoAdAndroid.InitInterstitialAd();
         }

        public override void LoadInterstitial()
        {
			//do nothing
        }

        public override void ShowInterstitial()
        {
            Debug.Log("调用显示ShowInterstitialAd位置");
            OppoAdAndroid.ShowInterstitialAd();
        }

        public override void InitRewardedAd()
        {
            OppoAdAndroid.InitRewardedVideo();
         }

        public override void LoadRewardedAd()
        {
			//do nothing
        }

        public override void ShowRewardedAd()
        {
            OppoAdAndroid.ShowRewardedVideo();
         }


        public OppoAdMediation Clone()
        {
            return Clone(Type);
        }
        
        /// <summary>
        /// Same copy as the other providers, except that Type is replaced by the argument.
        /// </summary>
        public OppoAdMediation Clone(AdMediationType type)
        {
            return new OppoAdMediation() 
            {
                Type = type,
                Platform = Platform,
                BannerId = BannerId,
                InterstitialId = InterstitialId,
                RewardedVideoId = RewardedVideoId
            };
        }
    }
}
