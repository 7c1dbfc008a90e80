/*
 * Provider wrapper that keeps its banner loaded and shown flags in step with its own calls;
 * SetCallbacks and the interstitial and rewarded methods have empty bodies. LoadBanner clears
 * IsBannerLoaded, and only the base EmitBannerLoadedEvent sets it again. So after a LoadBanner
 * call, ShowBanner has an effect only once a loaded event arrives. GetAnyId picks one id from the
 * AdManager settings for whichever ad kinds are enabled.
 */
using System;
using UnityEngine;

namespace HyperCasual.Ads
{
    [Serializable]
    class MopubWaterfallAdMediation : AdMediation
    {
        public override void InitSdk()
        {
            SetCallbacks();
        }

        /// <summary>
        /// Checks banner, then interstitial, then rewarded, and returns the first id whose ad kind
        /// is enabled in AdManager and which is non-empty. For example, with banners disabled and
        /// InterstitialId "i1", it returns "i1" even if RewardedVideoId is also set. With no match
        /// it logs an error and returns null.
        /// </summary>
        private string GetAnyId()
        {
            var adManager = SettingsObject<AdManager>.Instance;


            if (adManager.UsesBanner && !string.IsNullOrEmpty(BannerId))
            {
                return BannerId;
            }

            if (adManager.UsesInterstitial && !string.IsNullOrEmpty(InterstitialId))
            {
                return InterstitialId;
            }

            if (adManager.UsesRewardBasedVideo && !string.IsNullOrEmpty(RewardedVideoId))
            {
                return RewardedVideoId;
            }

            Debug.LogError("You should remove AdManager's ScriptableObject if you don't show ads.");
            return null;
        }


        private void SetCallbacks()
        {
            
        }

        public override void InitBanner()
        {
            
        }

        public override void LoadBanner(AdPosition position)
        {
            IsBannerLoaded = false;
            
           
        }

        public override void ShowBanner()
        {
            if (IsBannerLoaded)
            {
                IsBannerShown = true;
            }
        }

        public override void HideBanner()
        {
            IsBannerShown = false;
        }

        /// <summary>
        /// Because of the guard, a call made after EmitBannerFailedEvent, which has already cleared
        /// IsBannerLoaded, changes nothing.
        /// </summary>
        public override void DestroyBanner()
        {
            if (IsBannerLoaded)
            {
                IsBannerLoaded = false;
                IsBannerShown = false;
                
            }
        }

        public override void InitInterstitial()
        {
            
        }

        public override void LoadInterstitial()
        {
            
        }

        public override void ShowInterstitial()
        {
            
        }

        public override void InitRewardedAd()
        {
            
        }

        public override void LoadRewardedAd()
        {
            
        }
        

        public override void ShowRewardedAd()
        {
            
        }
        
        
        public MopubWaterfallAdMediation Clone()
        {
            return Clone(Type);
        }
        
        /// <summary>
        /// Lets the copy carry a different Type; the parameterless Clone passes the current one.
        /// </summary>
        public MopubWaterfallAdMediation Clone(AdMediationType type)
        {
            return new MopubWaterfallAdMediation() 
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
