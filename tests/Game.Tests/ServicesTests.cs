/*
 * Drives the game's services from outside through Session, the host-started game with its own data
 * folder, and checks consent, ad and analytics start-up, purchases, re-engagement notifications,
 * cross promotion and remote config. Each test starts a fresh Session, runs host commands such as
 * "wait 1", "click ..." or "suspend", then asserts on the service singletons and on lines the host
 * printed to the session log. Restart opens a second Session on the same data folder and copies
 * DebugBuild and Region, so whatever the first run stored is what the second one reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.Consent;
using HyperCasual.CrossPromotion;
using HyperCasual.RemoteConfig;
using HyperCasual.Store.Purchase;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// The consent dialog counts as shown when any active object carries the accept button's
        /// name from the project constants; the tests separately look for a ConsentDialog component
        /// to see that the dialog is gone.
        /// </summary>
        static bool DialogShown() => Engine.ActiveObjects().Any(g => g.name == Scenes.Project.ConsentAcceptButtonName);

        [Fact]
        public void OutsideASensitiveRegionAnalyticsAndAdsStartAtOnce()
        {
            var game = new Session();
            // One second of play is enough for start-up to decide consent and, outside a sensitive
            // region, to start analytics and the ad SDK, as the asserts below expect.
            game.Run("wait 1");

            Assert.False(ConsentManager.Instance.IsSensitiveRegionForGeisha());
            Assert.True(ConsentManager.Instance.IsInitialized);
            Assert.False(DialogShown());
            Assert.Null(UnityEngine.Object.FindObjectOfType<ConsentDialog>());
            Assert.True(game.Logged("Initizalize AnalyticsServices."));
            Assert.True(game.Logged("OppoAdMediation:InitSdk"));
            Assert.True(AdManager.Instance.IsRewardBasedVideoLoaded());
        }

        [Fact]
        public void InASensitiveRegionTheDialogWaitsForConsentAndKeepsIt()
        {
            try
            {
                // The setup hook runs before the host starts, so the device region is "DE" from
                // the first frame and start-up takes the consent branch.
                var game = new Session(setup: d => d.Region = "DE");
                game.Run("wait 1");
                Assert.True(DialogShown());
                // Until consent is given nothing downstream starts: the manager stays
                // uninitialised and neither analytics nor the ad SDK logs its start.
                Assert.False(ConsentManager.Instance.IsInitialized);
                Assert.False(game.Logged("Initizalize AnalyticsServices."));
                Assert.False(game.Logged("OppoAdMediation:InitSdk"));

                // Clicking accept records the consent, and the following second lets the held-back
                // initialisation run.
                game.Run("click AcceptButton", "wait 1");
                Assert.Equal(Ternary.True, ConsentManager.Instance.IsConsentedToGeisha());
                Assert.True(ConsentManager.Instance.IsInitialized);
                Assert.Null(UnityEngine.Object.FindObjectOfType<ConsentDialog>());
                Assert.True(game.Logged("Initizalize AnalyticsServices."));
                Assert.True(AdManager.Instance.IsRewardBasedVideoLoaded());

                // Restart reuses the data folder and the region, so the stored consent is read
                // back, no dialog appears and the ad SDK starts at once.
                var again = game.Restart();
                again.Run("wait 1");
                Assert.False(DialogShown());
                Assert.True(again.Logged("OppoAdMediation:InitSdk"));
            }
            finally
            {
                // PreciseLocale.Region is static and outlives the session; the finally block sets
                // it to "CN" even when an assert fails, so later tests in the process don't
                // inherit "DE".
                PreciseLocale.Region = "CN";
            }
        }

        [Fact]
        public void OnAndroidRestoreIsNotSupportedAndItsButtonHides()
        {
            var game = new Session();
            game.Run("wait 1");

            // Nullable, so the test can tell a missing error callback apart from any Error value.
            PurchaseManager.Error? error = null;
            bool restored = false;
            // Restore answers through the error callback with NotSupported and never calls the
            // success callback.
            PurchaseManager.Instance.RestorePurchases(() => restored = true, e => error = e);
            Assert.Equal(PurchaseManager.Error.NotSupported, error);
            Assert.False(restored);

            // The RestoreButton component deactivates its own object as soon as it is created;
            // nothing else in the test touches it.
            var button = new GameObject("RestoreButton", typeof(Button), typeof(RestoreButton));
            Assert.False(button.activeSelf);
        }

        /// <summary>
        /// Has the shape the purchase manager reads from the encrypted "PurchaseDataKey" entry: a
        /// serializable list of owned product ids.
        /// </summary>
        [Serializable]
        class OwnedProducts
        {
            public List<string> PurchasedProducts = new List<string>();
        }

        [Fact]
        public void PurchasesKeepTheProductsOwnedOnThisDevice()
        {
            var game = new Session();
            Assert.False(PurchaseManager.Instance.HasProduct("remove_ads"));
            // Writes straight into encrypted player prefs, with no store involved, as if the
            // product had been bought earlier on this device.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedObject("PurchaseDataKey", new OwnedProducts { PurchasedProducts = { "remove_ads" } });

            // The restart starts the purchase manager again on the same data folder, where it
            // reads the saved list.
            game.Restart();
            Assert.True(PurchaseManager.Instance.HasProduct("remove_ads"));
            // HasAnyOfProduct succeeds as soon as one id is owned, even though "coins" is not.
            Assert.True(PurchaseManager.Instance.HasAnyOfProduct(new[] { "coins", "remove_ads" }));
            Assert.False(PurchaseManager.Instance.HasProduct("coins"));
        }

        [Fact]
        public void InADebugBuildSuspendingSchedulesReengagementAndResumingCancelsIt()
        {
            var game = new Session(setup: d => d.DebugBuild = true);
            // Suspend is the host command that pauses the app; in a debug build it schedules the
            // notifications checked below.
            game.Run("wait 1", "suspend");

            var scheduled = UTNotifications.Manager.Instance.Scheduled;
            // Five notifications with consecutive ids, starting at the first id in the range.
            Assert.Equal(Enumerable.Range(1000000001, 5), scheduled.Select(n => n.Id));
            Assert.Equal("Your car is waiting. Come back for a drive!", scheduled[0].Title);
            Assert.Equal("Tap to play!", scheduled[0].Text);
            // The first fires about a day after suspending; the 0.1 hour slack allows for the time
            // the test itself takes.
            Assert.InRange(scheduled[0].TriggerDateTime - DateTime.Now, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));
            // The second is pinned to 20:00 local time rather than set by a delay.
            Assert.Equal(new TimeSpan(20, 0, 0), scheduled[1].TriggerDateTime.TimeOfDay);
            // The third and fifth are 96 hours apart, four days, within six minutes either way.
            Assert.InRange(scheduled[4].TriggerDateTime - scheduled[2].TriggerDateTime, TimeSpan.FromHours(95.9), TimeSpan.FromHours(96.1));

            // Resuming clears every scheduled notification, and the log shows the last id being
            // hidden.
            game.Run("resume");
            Assert.Empty(UTNotifications.Manager.Instance.Scheduled);
            Assert.True(game.Logged("UTNotifications: hid 1000000005"));
        }

        [Fact]
        public void InAReleaseBuildSuspendingSchedulesNothing()
        {
            var game = new Session();
            // Without DebugBuild the same suspend schedules nothing.
            game.Run("wait 1", "suspend");
            Assert.Empty(UTNotifications.Manager.Instance.Scheduled);
        }

        [Fact]
        public void TheCrossPromotionPlayerSkipsThisAppAndLogsTheFailedImpression()
        {
            var game = new Session();
            game.Run("wait 1");
            var player = UnityEngine.Object.FindObjectOfType<CrossPromotionAdPlayer>();
            var title = player.transform.Find("Title").GetComponent<Text>();

            // The first entry is the title shown at start; three Play calls, each followed by half
            // a second, add three more, four titles in all.
            var titles = new List<string> { title.text };
            for (int i = 0; i < 3; i++)
            {
                player.Play();
                game.Run("wait 0.5");
                titles.Add(title.text);
            }
            // The running app's own product name never appears in the rotation.
            Assert.DoesNotContain(Application.productName, titles);
            Assert.NotEqual(titles[0], titles[1]);
            // Two different titles alternate: the third and fourth repeat the first and second.
            Assert.Equal(new[] { titles[0], titles[1] }, new[] { titles[2], titles[3] });
            // Sending the impression fails because the host can't be resolved, and the failure
            // shows up only as a log line while the player carries on.
            Assert.True(game.Logged("Error While Sending: Cannot resolve destination host"));

            // Run returns only what the click printed, so the checks below see the URL opened and
            // the click analytics event for this click alone.
            var link = game.Run("click CrossPromotionAdPlayer/Video");
            Assert.Contains("Application.OpenURL: https://promo.example/click/", link);
            Assert.Contains("ad_crosspromotion_click", link);
        }

        /// <summary>
        /// A minimal RemoteConfigJson subclass, used only as a typed default for GetJson.
        /// </summary>
        class Sample : RemoteConfigJson
        {
            public int value;
        }

        [Fact]
        public void RemoteConfigGettersAnswerTheCallersDefault()
        {
            // The session is built only to start the managers; no command runs before the getters
            // are queried.
            new Session();
            var config = RemoteConfigManager.Instance;
            var fallback = new Sample { value = 3 };

            Assert.Equal(7, config.GetInt("continue_time", 7));
            Assert.Equal(9L, config.GetLong("coins", 9L));
            Assert.Equal(0.5f, config.GetFloat("ratio", 0.5f));
            Assert.Equal(1.5, config.GetDouble("speed", 1.5));
            Assert.True(config.GetBool("tutorial", true));
            Assert.Equal("Oppo", config.GetString(RemoteConfigManager.KeyForAdMediation, "Oppo"));
            // GetJson hands back the very default instance it was given, not a copy, when the key
            // has no value.
            Assert.Same(fallback, config.GetJson("reengagement", fallback));
        }
    }
}
