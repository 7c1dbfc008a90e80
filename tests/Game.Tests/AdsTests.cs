/*
 * Tests of the ad flow. Each one starts a Session, advances it with text commands such as "wait
 * 1.5" or "key Escape", then calls AdManager and checks the callbacks it invokes and the lines the
 * session logs. Interstitial cases are set up by writing install and last-ad times, as Unix
 * seconds, into the encrypted PlayerPrefs, so each request sees a chosen age. The no-fill test
 * flips a static switch on JavaSide.OppoAdActivity and restores it in finally, so later tests
 * again start with ads that fill.
 */
using System;
using System.Text.RegularExpressions;
using HyperCasual.Ads;
using HyperCasual.User;
using Xunit;
using Prefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    public class AdsTests
    {
        // The records a device keeps in the encrypted PlayerPrefs, in Unix seconds.
        const string InstallTimeKey = "UserData.InstallTime";
        const string LastInterstitialTimeKey = "AdManager.LastInterstitialTime";

        /// <summary>
        /// Subtracts the given seconds from the current Unix time. For example, SecondsAgo(60)
        /// stores a time one minute before now, which is how the tests age the install and last-ad
        /// records.
        /// </summary>
        static int SecondsAgo(int seconds) => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - seconds;

        /// <summary>
        /// Counts literal occurrences in the whole session log. The escaping makes characters such
        /// as '(' and ':' match as plain text.
        /// </summary>
        static int Count(Session game, string text) => Regex.Matches(game.Log, Regex.Escape(text)).Count;

        /// <summary>Asks for the level-clear interstitial as the next-level button does; true when the SDK showed one.</summary>
        static bool ShowLevelClearInterstitial(Session game)
        {
            // Takes the count before the request, because the log keeps earlier shows. The return
            // value then reflects only this request.
            var shown = Count(game, "EmitInterstitialShownEvent:Ad shown");
            bool closed = false;
            string error = null;
            AdManager.Instance.ShowInterstitialWithKey(DralavelAdManager.Instance.GetLevelClearKey, () => closed = true, e => error = e);
            // The close callback is asserted even when the result is false. So the manager reports
            // a close whether or not an ad was shown, and the 1.5 s wait lets that callback
            // arrive.
            game.Run("wait 1.5");
            Assert.True(closed);
            Assert.Null(error);
            return Count(game, "EmitInterstitialShownEvent:Ad shown") > shown;
        }

        [Fact]
        public void AnInterstitialShowsOnlyWhenItsKeysRuleHolds()
        {
            var game = new Session();
            game.Run("wait 31");
            Prefs.SaveEncryptedInt(InstallTimeKey, SecondsAgo(10));
            Assert.False(ShowLevelClearInterstitial(game));     // installed 10 s ago

            Prefs.SaveEncryptedInt(InstallTimeKey, SecondsAgo(60));
            Assert.True(ShowLevelClearInterstitial(game));      // 60 s since install, 31 s open, no ad yet
            // Showing the ad stored its time, so the very next request is refused by the gap since
            // the last interstitial.
            Assert.True(AdManager.Instance.GetTimeSpanFromLastInterstitial() < TimeSpan.FromSeconds(30));
            Assert.False(ShowLevelClearInterstitial(game));     // an ad just now, no play since

            Prefs.SaveEncryptedInt(LastInterstitialTimeKey, SecondsAgo(31));
            Assert.True(ShowLevelClearInterstitial(game));      // 31 s since the last ad

            // The restarted session reads the same PlayerPrefs. The last-ad time is backdated
            // again, so only the short uptime and the missing plays hold the next request back.
            var early = game.Restart();
            early.Run("wait 1");
            Prefs.SaveEncryptedInt(LastInterstitialTimeKey, SecondsAgo(31));
            Assert.False(ShowLevelClearInterstitial(early));    // open 1 s, no play since the last ad
            for (int i = 0; i < 3; i++) UserDataManager.Instance.IncrementGamePlayCount(1);
            Assert.True(ShowLevelClearInterstitial(early));     // 3 plays since the last ad
            // The play count stored with the last interstitial is the three plays just added.
            Assert.Equal(3, AdManager.Instance.GetTotalGamesOnLastInterstitial());
        }

        [Fact]
        public void ARewardedVideoRewardsThroughTheOppoSdk()
        {
            var game = new Session();
            game.Run("wait 1");
            Assert.True(AdManager.Instance.IsRewardBasedVideoLoaded());

            AdReward reward = null;
            string error = null;
            AdManager.Instance.ShowRewardBasedVideo(r => reward = r, e => error = e);
            game.Run("wait 2");

            Assert.Null(error);
            Assert.NotNull(reward);
            Assert.True(game.Logged("调用视频SDK"));
            Assert.True(AdManager.Instance.GetTimeSpanFromLastRewardSuccess() < TimeSpan.FromMinutes(1));
            // Another rewarded video is loaded again within the two-second wait after the first
            // one was shown.
            Assert.True(AdManager.Instance.IsRewardBasedVideoLoaded());
        }

        [Fact]
        public void WithNoAdLoadedTheCallersGetTheError()
        {
            // Set before the Session starts, so the ad load done at start-up already gets no fill.
            JavaSide.OppoAdActivity.NoFill = true;
            try
            {
                var game = new Session();
                game.Run("wait 1");
                Assert.True(game.Logged("EmitRewardedVideoFailedEvent:Ad failed to load: (oppo-reward-video) no fill"));
                Assert.False(AdManager.Instance.IsRewardBasedVideoLoaded());

                bool rewarded = false;
                string error = null;
                AdManager.Instance.ShowRewardBasedVideo(r => rewarded = true, e => error = e);
                // Checked right after the call with no wait, so the error reaches the caller
                // during the call itself.
                Assert.NotNull(error);
                Assert.False(rewarded);

                // The install age and the three plays satisfy the interstitial rule, so the error
                // can only come from there being no loaded ad.
                Prefs.SaveEncryptedInt(InstallTimeKey, SecondsAgo(60));
                for (int i = 0; i < 3; i++) UserDataManager.Instance.IncrementGamePlayCount(1);
                bool closed = false;
                error = null;
                AdManager.Instance.ShowInterstitialWithKey(DralavelAdManager.Instance.GetCrashKey, () => closed = true, e => error = e);
                Assert.NotNull(error);
                Assert.False(closed);
                Assert.False(game.Logged("OppoAdAndroid:ShowInterstitialAd"));
            }
            finally
            {
                JavaSide.OppoAdActivity.NoFill = false;
            }
        }

        [Fact]
        public void TheBackKeysAskTheVivoSideToExit()
        {
            var game = new Session();
            game.Run("wait 1");
            foreach (var key in new[] { "Escape", "Home", "F12" })
            {
                // Each of the three keys logs the exit request within the output of that single
                // command.
                Assert.Contains("[Java] com.unity3d.player.UnityPlayerActivity.exitgame()", game.Run("key " + key));
            }
            Assert.DoesNotContain("exitgame", game.Run("wait 0.1"));
            // A key held for several frames asks once.
            var asked = Count(game, "exitgame()");
            // Pressing Escape on five consecutive engine steps without a release must still
            // produce only one exit request.
            for (int i = 0; i < 5; i++)
            {
                UnityEngine.Input.PressKey(UnityEngine.KeyCode.Escape);
                UnityEngine.Engine.Step();
            }
            Assert.Equal(asked + 1, Count(game, "exitgame()"));
        }
    }
}
