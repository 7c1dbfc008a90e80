// Stand-in for the Oppo ad and pay SDK part of the game's activity: it loads, shows, rewards and
// closes ads through the UnitySendMessage callbacks the SDK's Java side sends to "OppoAdManager".
using System.Collections;
using UnityEngine;

namespace JavaSide
{
    public static class OppoAdActivity
    {
        public const string ManagerObject = "OppoAdManager";
        public const string BannerPosId = "oppo-banner";
        public const string InterstitialPosId = "oppo-interstitial";
        public const string RewardVideoPosId = "oppo-reward-video";
        /// <summary>Unscaled seconds an ad takes to load, and a shown ad stays on screen.</summary>
        public const float LoadSeconds = 0.1f, ShowSeconds = 1f;

        /// <summary>Test only: the ad network has no fill, so no ad loads and shows fail.</summary>
        public static bool NoFill;

        static JavaSideRunner world;
        static bool interstitialReady, interstitialLoading, videoReady, videoLoading;

        // A reset engine is a fresh app run: nothing loaded, nothing loading.
        static void Sync()
        {
            if (world != null) return;
            world = JavaSideRunner.Instance;
            interstitialReady = interstitialLoading = videoReady = videoLoading = false;
        }

        static void Send(string method, params object[] args)
            => UnityPlayer.UnitySendMessage(ManagerObject, method, JavaSides.JsonArray(args));

        /// <summary>
        /// On a device a banner view also appears; here only the load result is sent, and nothing
        /// is drawn.
        /// </summary>
        internal static void ShowBanner()
        {
            Sync();
            JavaSideRunner.Run(LoadBanner());
        }

        static IEnumerator LoadBanner()
        {
            yield return new WaitForSecondsRealtime(LoadSeconds);
            if (NoFill) Send("EmitAdFailedEvent", BannerPosId, "no fill");
            else Send("EmitAdLoadedEvent", BannerPosId, "0");
        }

        internal static void InitInterstitial()
        {
            Sync();
            LoadInterstitial();
        }

        static void LoadInterstitial()
        {
            if (interstitialLoading || interstitialReady) return;
            interstitialLoading = true;
            JavaSideRunner.Run(Load(() =>
            {
                interstitialLoading = false;
                if (NoFill)
                {
                    Send("EmitInterstitialFailedEvent", InterstitialPosId, "no fill");
                    return;
                }
                interstitialReady = true;
                Send("EmitInterstitialLoadedEvent", InterstitialPosId);
            }));
        }

        internal static void ShowInterstitialAd()
        {
            Sync();
            if (!interstitialReady)
            {
                Send("EmitInterstitialFailedEvent", InterstitialPosId, "ad not ready");
                LoadInterstitial();
                return;
            }
            interstitialReady = false;
            JavaSideRunner.Run(ShowInterstitial());
        }

        /// <summary>
        /// Nothing is drawn and no user closes the ad: the shown and dismissed callbacks are sent
        /// ShowSeconds apart.
        /// </summary>
        static IEnumerator ShowInterstitial()
        {
            Send("EmitInterstitialShownEvent", InterstitialPosId);
            yield return new WaitForSecondsRealtime(ShowSeconds);
            Send("EmitInterstitialDismissedEvent", InterstitialPosId);
            LoadInterstitial();
        }

        internal static void InitRewardVideo()
        {
            Sync();
            LoadRewardVideo();
        }

        static void LoadRewardVideo()
        {
            if (videoLoading || videoReady) return;
            videoLoading = true;
            JavaSideRunner.Run(Load(() =>
            {
                videoLoading = false;
                if (NoFill)
                {
                    Send("EmitRewardedVideoFailedEvent", RewardVideoPosId, "no fill");
                    return;
                }
                videoReady = true;
                Send("EmitRewardedVideoLoadedEvent", RewardVideoPosId);
            }));
        }

        internal static void ShowRewardVideoAd()
        {
            Sync();
            if (!videoReady)
            {
                Send("EmitRewardedVideoFailedToPlayEvent", RewardVideoPosId, "ad not ready");
                LoadRewardVideo();
                return;
            }
            videoReady = false;
            JavaSideRunner.Run(PlayRewardVideo());
        }

        /// <summary>
        /// The reward callback always comes, as if every video were watched to the end.
        /// </summary>
        static IEnumerator PlayRewardVideo()
        {
            Send("EmitRewardedVideoShownEvent", RewardVideoPosId);
            yield return new WaitForSecondsRealtime(ShowSeconds);
            Send("EmitRewardedVideoReceivedRewardEvent", RewardVideoPosId, "reward", "1");
            Send("EmitRewardedVideoClosedEvent", RewardVideoPosId);
            LoadRewardVideo();
        }

        static IEnumerator Load(System.Action done)
        {
            yield return new WaitForSecondsRealtime(LoadSeconds);
            done();
        }

        /// <summary>No payment can be made here: the pay SDK answers failure.</summary>
        internal static void ShowOppoPay(int amount, string productName, string productDesc, string callbackMessage)
        {
            JavaSides.Log("ShowOppoPay", amount, productName, productDesc, callbackMessage);
            Send("EmitPayOnFailureEvent", callbackMessage, "payment unavailable");
        }

        internal static void ExitOppoPay() => JavaSides.Log("ExitOppoPay");
    }
}
