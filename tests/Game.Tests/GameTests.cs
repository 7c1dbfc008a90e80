/*
 * Drives the whole game through a host Session with text commands (wait, press, release, click by
 * object name, screen) and checks the screen's text dump, the event log, saved preferences and a
 * few live objects. Each test starts from a fresh Session, and Restart hands back a new session in
 * which saved data such as coins, level, settings and the language choice carries over, so
 * persistence is tested by restarting. A hold of about eight seconds reaches level 1's goal, while
 * a short hold and a release leave the car stopped where a passing car hits it.
 */
using System.Linq;
using Dralavel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game as a user plays it from the host: the title, a run, the goal, a crash and the
    /// continue panel, the settings, the language buttons and the announcement.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Takes the first Text whose object has the given name; First throws when no active one
        /// exists, which fails the test.
        /// </summary>
        static Text TextOf(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name);

        [Fact]
        public void TheTitleShowsLevelOneAndATouchStartsARun()
        {
            var game = new Session();
            game.Run("wait 1");

            var screen = game.Screen();
            Assert.Contains("panels: Game, Title", screen);
            Assert.Contains("level: 1", screen);
            Assert.Contains("score: 0 best: 0", screen);
            Assert.Contains("coins: 0", screen);
            // Ignore is the player's state on the title, before a touch starts the run.
            Assert.Contains("player: Ignore", screen);

            game.Run("press", "wait 1");
            screen = game.Screen();
            // The trailing newline makes Game the only panel listed, so the title has closed.
            Assert.Contains("panels: Game\n", screen);
            Assert.Contains("player: Operational", screen);
            // Level 1 is logged as stage Normal:000000, so stage names count levels from zero.
            Assert.True(game.Logged("stage_start(stage_name=Normal:000000)"));
        }

        [Fact]
        public void ARunHeldToTheGoalClearsTheLevelAndTheNextLevelButtonBringsLevelTwo()
        {
            var game = new Session();
            game.Run("wait 1", "press", "wait 8", "release", "wait 1");
            var coins = MoneyManager.Instance.CurrentAmount;
            var score = ScoreManager.Instance.CurrentScore;

            Assert.Contains("LevelClear", game.Screen());
            // The clear phrase is the localised clear.pass format filled with the level just
            // cleared, 1.
            Assert.Equal(string.Format(LanguageTranslater.Loc("clear.pass"), 1), TextOf("LevelClearPhrase").text);
            Assert.True(game.Logged("stage_end(stage_name=Normal:000000, success=true)"));

            game.Run("click NextLevelButton", "wait 2");
            var screen = game.Screen();
            Assert.Contains("level: 2", screen);
            // Score and coins carry into the next level, while best stays 0: clearing a level does
            // not record a best score.
            Assert.Contains($"score: {score} best: 0", screen);
            Assert.Contains($"coins: {coins}", screen);
            Assert.Contains("panels: Game, Title", screen);
            // The saved level index is zero-based, so level 2 is stored as 1 while the title's
            // Text shows 2.
            Assert.Equal(1, HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt("CurrentLevel", 0));
            Assert.Equal("2", TextOf("Text").text);
        }

        [Fact]
        public void ACrashShowsTheContinuePanelWhereReviveGoesOnAndCancelRestartsKeepingTheCoins()
        {
            // Stopped on the first road, the car is hit by a passing car.
            string[] crash = { "wait 1", "press", "wait 1.2", "release", "wait 3" };
            var game = new Session();
            game.Run(crash);
            Assert.Contains("panels: Game, Continue", game.Screen());
            Assert.Contains("player: Pause", game.Screen());
            // The progress text is ProgressRate as a floored whole percent: a rate of 0.257 reads
            // 25.
            Assert.Contains($"text ProgressText: {Mathf.FloorToInt(((ThisStageManager)StageManager.Instance).ProgressRate * 100)}", game.Screen());

            // Reviving closes the continue panel and returns the player to touch control.
            game.Run("click ReviveButton", "wait 3");
            Assert.Contains("panels: Game\n", game.Screen());
            Assert.Contains("player: Operational", game.Screen());

            // Restart builds a new session from saved data, so the second crash happens on a fresh
            // level 1.
            game = game.Restart();
            game.Run(crash);
            var coins = MoneyManager.Instance.CurrentAmount;
            // Coins collected before the crash must be above zero, or keeping them on cancel would
            // prove nothing.
            Assert.True(coins > 0);
            game.Run("click CancelButton", "wait 2");
            var screen = game.Screen();
            Assert.Contains("panels: Game, Title", screen);
            Assert.Contains("player: Ignore", screen);
            Assert.Contains($"coins: {coins}", screen);
            // The same coins show after a restart, so cancelling also saved them.
            Assert.Contains($"coins: {coins}", game.Restart().Run("wait 1", "screen"));
        }

        [Fact]
        public void WhenTheReviveCountRunsOutTheStageRestarts()
        {
            var game = new Session();
            game.Run("wait 1", "press", "wait 1.2", "release", "wait 3");
            Assert.Contains("panels: Game, Continue", game.Screen());

            // Six seconds with no choice on the continue panel let its countdown run out and send
            // the stage back to the title.
            game.Run("wait 6");
            Assert.Contains("panels: Game, Title", game.Screen());
            Assert.Contains("player: Ignore", game.Screen());
        }

        [Fact]
        public void ABeatenBestScoreIsSavedAndShownOnTheTitle()
        {
            var game = new Session();
            game.Run("wait 1", "press", "wait 8", "release", "wait 1", "click NextLevelButton", "wait 2");
            var score = ScoreManager.Instance.CurrentScore;
            Assert.True(score > 0);
            // The best-score label is the localised title.best prefix followed by the number, 0
            // after clearing level 1.
            Assert.Equal(string.Format("{0}0", LanguageTranslater.Loc("title.best")), TextOf("BestScore(Clone)").text);

            // Stopped on level 2's first road, the car is hit; the stage restarts from the continue panel.
            game.Run("press", "wait 0.8", "release", "wait 4", "click CancelButton", "wait 2");
            // Ending level 2 with a crash and cancel records the carried score as the new best, in
            // the dump and on the label.
            Assert.Contains($"best: {score}", game.Screen());
            Assert.Equal(LanguageTranslater.Loc("title.best") + score, TextOf("BestScore(Clone)").text);
        }

        [Fact]
        public void TheSoundAndVibrationTogglesAreSavedAndReadBackAfterARestart()
        {
            var game = new Session();
            game.Run("wait 1");
            Assert.True(Config.Instance.CanPlaySound);
            Assert.True(Config.Instance.CanPlayVibration);

            game.Run("click SettingIcon", "wait 0.5", "click SoundButton", "wait 0.5", "click VibrationButton", "wait 0.5");
            Assert.False(Config.Instance.CanPlaySound);
            Assert.False(Config.Instance.CanPlayVibration);
            // With sound off, Play returns -1 for a sound effect.
            Assert.Equal(-1, SoundManager.Instance.Play(SoundType.SE, Scenes.Kit.Clip("tap", 0.2f)));

            // Restart reads both toggles back from saved data, and the vibration manager is off as
            // well.
            game.Restart().Run("wait 1");
            Assert.False(Config.Instance.CanPlaySound);
            Assert.False(Config.Instance.CanPlayVibration);
            Assert.False(HyperCasual.Vibration.VibrationManager.Instance.IsEnabled);
        }

        [Fact]
        public void ALanguageButtonSavesTheChoiceAndMarksItselfWhileTheBuildKeepsChinese()
        {
            var game = new Session();
            // The settings window is closed: its buttons are neither shown nor reached by a tap.
            var closed = game.Run("wait 1", "click EnglishButton", "screen");
            Assert.Contains("EnglishButton 0 is not reachable", closed);
            Assert.DoesNotContain("Label: English", closed);
            // The refused tap saves nothing either: the language preference key is absent.
            Assert.False(UnityEngine.PlayerPrefs.HasKey("LangSettingByUser"));

            game.Run("click SettingIcon", "wait 0.5", "click EnglishButton", "wait 0.5");

            // The choice is saved as its SystemLanguage number under LangSettingByUser, yet the
            // current language stays Simplified Chinese.
            Assert.Equal((int)SystemLanguage.English, UnityEngine.PlayerPrefs.GetInt("LangSettingByUser"));
            Assert.Equal(SystemLanguage.ChineseSimplified, LanguageTranslater.CurrentLanguage);
            // Maps each language button to the colour of its Face image; ToDictionary throws if
            // two buttons share a language. The chosen button is white and the other gray.
            var buttons = Object.FindObjectsOfType<LanguageButton>().ToDictionary(b => b.langType, b => b.transform.Find("Face").GetComponent<Image>().color);
            Assert.Equal(Color.white, buttons[LanguageButton.LangType.English]);
            Assert.Equal(Color.gray, buttons[LanguageButton.LangType.ChineseSimplified]);
        }

        [Fact]
        public void AHostTypoPrintsTheUsageAndTheSessionGoesOn()
        {
            var game = new Session();
            foreach (var typo in new[] { "key Nope", "wait abc", "hold x", "jump" })
                Assert.Contains("(wait S, press, release", game.Run(typo));
            // After the typos the session still runs: a wait and a dump work and the player is on
            // the title.
            Assert.Contains("player: Ignore", game.Run("wait 1", "screen"));
            foreach (var options in new[] { "--seed x", "--screen 1080", "--data", "--fly" })
                Assert.Equal(2, Host.Program.Main(options.Split(' ')));
        }

        [Fact]
        public void TheFirstAnnouncementShowsForThreeSecondsOnly()
        {
            // The count is static and outlives a session, so it is reset here to make this
            // announcement the first.
            TargetTrackingCamera.announcementCount = 0; // the count of announcements shown in this launch of the app
            var game = new Session();
            game.Run("wait 1");
            Assert.True(GameObject.Find("Announcement").GetComponent<Image>().enabled);

            game.Run("wait 2.5");
            // After 3.5 seconds the announcement object is gone: GameObject.Find returns null for
            // destroyed or inactive objects.
            Assert.Null(GameObject.Find("Announcement"));
        }
    }
}
