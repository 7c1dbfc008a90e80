/*
 * Defines the base for an ad provider wrapper. It holds the banner, interstitial and rewarded unit
 * ids, declares empty virtual methods for initializing, loading and showing each ad kind, and
 * exposes a C# event for each provider callback. Subclasses call the protected Emit methods from
 * their provider callbacks. Each Emit method first updates the matching Is...Loaded and Is...Shown
 * flags and then notifies subscribers, so handlers read flags that already reflect the event. The
 * flags have protected setters, so only subclasses or these Emit methods change them.
 */
using HyperCasual.Attributes;
using UnityEngine;

namespace HyperCasual.Ads
{
    /// <summary>
    /// Cannot be instantiated, and every virtual method has an empty body, so a subclass overrides
    /// only the calls its provider supports.
    /// </summary>
    public abstract class AdMediation
    {
        #region Events (Banner)
        public delegate void OnLoadedHandler(string unitId);
        public bool IsBannerLoaded { get;  protected set; }
        public bool IsBannerShown { get;  protected set; }
        public event OnLoadedHandler OnBannerLoaded;
        /// <summary>
        /// Unlike the interstitial and rewarded versions, a banner load marks the banner shown as
        /// well as loaded, so IsBannerShown becomes true without any ShowBanner call.
        /// </summary>
        protected void EmitBannerLoadedEvent(string unitId)
        {
            IsBannerLoaded = true;
            IsBannerShown = true;
            
            // The null check skips raising the event when nothing is subscribed, because invoking
            // a null delegate would throw.
            if (OnBannerLoaded != null)
            {
                OnBannerLoaded(unitId);
            }
        }

        public delegate void OnClickedHandler(string unitId);
        public event OnClickedHandler OnBannerClicked;
        protected void EmitBannerClickedEvent(string unitId)
        {
            if (OnBannerClicked != null)
            {
                OnBannerClicked(unitId);
            }
        }

        public delegate void OnFailedHandler(string unitId, string error);
        public event OnFailedHandler OnBannerFailed;
        /// <summary>
        /// The flags are cleared before DestroyBanner runs, so an override that checks
        /// IsBannerLoaded sees false. In MopubWaterfallAdMediation this makes the DestroyBanner
        /// guard skip its body. Subscribers hear of the failure only after this cleanup.
        /// </summary>
        protected void EmitBannerFailedEvent(string unitId, string error)
        {
            IsBannerLoaded = false;
            IsBannerShown = false;
            DestroyBanner();
            
            if (OnBannerFailed != null)
            {
                OnBannerFailed(unitId, error);
            }
        }
        #endregion


        #region Events (Interstitial)
        public bool IsInterstitialLoaded { get;  protected set; }
        public bool IsInterstitialShown { get;  protected set; }
        public event OnLoadedHandler OnInterstitialLoaded;
        protected void EmitInterstitialLoadedEvent(string unitId)
        {
            IsInterstitialLoaded = true;
            
            if (OnInterstitialLoaded != null)
            {
                OnInterstitialLoaded(unitId);
            }
        }

        public delegate void OnShownHandler(string unitId);
        public event OnShownHandler OnInterstitialShown;
        /// <summary>
        /// Sets shown without touching IsInterstitialLoaded, so both flags are true while the ad is
        /// displayed, until a hidden or failed event resets them.
        /// </summary>
        protected void EmitInterstitialShownEvent(string unitId)
        {
            IsInterstitialShown = true;
            
            if (OnInterstitialShown != null)
            {
                OnInterstitialShown(unitId);
            }
        }
        
        public event OnClickedHandler OnInterstitialClicked;
        protected void EmitInterstitialClickedEvent(string unitId)
        {
            if (OnInterstitialClicked != null)
            {
                OnInterstitialClicked(unitId);
            }
        }
        
        public delegate void OnHiddenHandler(string unitId);
        public event OnHiddenHandler OnInterstitialHidden;
        protected void EmitInterstitialHiddenEvent(string unitId)
        {
            IsInterstitialLoaded = false;
            IsInterstitialShown = false;
            
            if (OnInterstitialHidden != null)
            {
                OnInterstitialHidden(unitId);
            }
        }
        
        public event OnFailedHandler OnInterstitialFalied;
        /// <summary>
        /// Resets both flags exactly as a hide does, so the flags alone cannot tell a closed ad
        /// from a failed one; only the raised event differs.
        /// </summary>
        protected void EmitInterstitialFailedEvent(string unitId, string error)
        {
            IsInterstitialLoaded = false;
            IsInterstitialShown = false;
            
            if (OnInterstitialFalied != null)
            {
                OnInterstitialFalied(unitId, error);
            }
        }
        #endregion


        #region Events (RewardedAd)
        public bool IsRewardedAdLoaded { get;  protected set; }
        public bool IsRewardedAdShown { get;  protected set; }
        public event OnLoadedHandler OnRewardedAdLoaded;
        protected void EmitRewardedAdLoadedEvent(string unitId)
        {
            IsRewardedAdLoaded = true;
            
            if (OnRewardedAdLoaded != null)
            {
                OnRewardedAdLoaded(unitId);
            }
        }
        
        public event OnShownHandler OnRewardedAdShown;
        protected void EmitRewardedAdShownEvent(string unitId)
        {
            IsRewardedAdShown = true;
            
            if (OnRewardedAdShown != null)
            {
                OnRewardedAdShown(unitId);
            }
        }
        
        public event OnClickedHandler OnRewardedAdClicked;
        protected void EmitRewardedAdClickedEvent(string unitId)
        {
            if (OnRewardedAdClicked != null)
            {
                OnRewardedAdClicked(unitId);
            }
        }
        
        public event OnHiddenHandler OnRewardedAdHidden;
        /// <summary>
        /// Same reset as the interstitial hide: the rewarded ad must load again before
        /// IsRewardedAdLoaded is true.
        /// </summary>
        protected void EmitRewardedAdHiddenEvent(string unitId)
        {
            IsRewardedAdLoaded = false;
            IsRewardedAdShown = false;
            
            if (OnRewardedAdHidden != null)
            {
                OnRewardedAdHidden(unitId);
            }
        }
        
        public delegate void OnReceivedRewaredHandler(string unitId, AdReward reward);
        public event OnReceivedRewaredHandler OnRewardedAdReceivedReward;
        /// <summary>
        /// Changes no flags; only the hidden and failed events reset the rewarded flags.
        /// </summary>
        protected void EmitRewardedAdReceivedRewardEvent(string unitId, AdReward reward)
        {
            if (OnRewardedAdReceivedReward != null)
            {
                OnRewardedAdReceivedReward(unitId, reward);
            }
        }
        
        public event OnFailedHandler OnRewardedAdFailed;
        protected void EmitRewardedAdFailedEvent(string unitId, string error)
        {
            IsRewardedAdLoaded = false;
            IsRewardedAdShown = false;
            
            if (OnRewardedAdFailed != null)
            {
                OnRewardedAdFailed(unitId, error);
            }
        }
        #endregion


        /// <summary>
        /// Defaults to Oppo, the only AdMediationType member, and to the iPhone player platform.
        /// </summary>
        [Disable] public AdMediationType Type = AdMediationType.Oppo;
        [Disable] public RuntimePlatform Platform = RuntimePlatform.IPhonePlayer;
        
        /// <summary>
        /// The ids start empty rather than null, so Trim and the emptiness checks can run on a
        /// fresh instance.
        /// </summary>
        public string BannerId = string.Empty;
        public string InterstitialId = string.Empty;
        public string RewardedVideoId = string.Empty;

        /// <summary>
        /// Strips surrounding whitespace from all three ids in place. An id set to null would throw
        /// here.
        /// </summary>
        public void Trim()
        {
            BannerId = BannerId.Trim();
            InterstitialId = InterstitialId.Trim();
            RewardedVideoId = RewardedVideoId.Trim();
        }
        
        /// <summary>
        /// Entry point for a provider. The base does nothing; OppoAdMediation uses it to hook
        /// callbacks and then initialize each ad kind.
        /// </summary>
        public virtual void InitSdk              () {}
        
        public virtual void InitBanner           () {}
        public virtual void LoadBanner           (AdPosition position) {}
        public virtual void ShowBanner           () {}
        public virtual void HideBanner           () {}
        public virtual void DestroyBanner        () {}
        public virtual void InitInterstitial     () {}
        public virtual void LoadInterstitial     () {}
        public virtual void ShowInterstitial     () {}
        public virtual void InitRewardedAd       () {}
        public virtual void LoadRewardedAd       () {}
        public virtual void ShowRewardedAd       () {}
        

        /// <summary>
        /// Lists the three ids. For example, ids b1, empty and r1 give "SDK [B:b1, I:, R:r1]".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "SDK [B:{0}, I:{1}, R:{2}]",
                BannerId,
                InterstitialId,
                RewardedVideoId
            );
        }
    }
}
