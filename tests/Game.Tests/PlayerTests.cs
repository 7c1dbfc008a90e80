/*
 * Drives the player's car through a Session with press and release and checks its state, speed,
 * position and mode and the outcomes of a run: progress, crashes and their failure kinds, power-up
 * blow-ups, near misses, the camera's frame-out rule, coins and praise. The static properties look
 * up live objects on each use, so they follow restarted sessions. Until advances single frames
 * with a wait of 0 and fails at a deadline in game time, letting tests wait for events whose exact
 * frame is not fixed.
 */
using System.Linq;
using Dralavel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's car driven with the host's touches: driving and braking, progress, crashes,
    /// power-up, near misses, the camera's frame, coins and praise.
    /// </summary>
    public class PlayerTests
    {
        /// <summary>
        /// Read through the game manager on each use, so it follows a restarted session.
        /// </summary>
        static PlayerProvider Player => ((ThisGameManager)GameManager.Instance).Player;
        static ContinuePanel Continue => PanelSwitcher.Instance.GetPanel<ContinuePanel>(PanelType.Continue);
        /// <summary>
        /// True while any audio source plays the clip named Brake.
        /// </summary>
        static bool BrakeSounds => Object.FindObjectsOfType<AudioSource>().Any(a => a.clip != null && a.clip.name == "Brake" && a.isPlaying);
        /// <summary>
        /// All over an empty set is true, so this also holds if BrakeTrace has no trail renderers.
        /// </summary>
        static bool BrakeMarks => Player.transform.Find("BrakeTrace").GetComponentsInChildren<TrailRenderer>().All(t => t.enabled);

        /// <summary>Runs single frames until the condition holds, at most the given seconds.</summary>
        static void Until(Session game, System.Func<bool> condition, float seconds)
        {
            // Time.time is scaled game time, so a lowered time scale stretches the real wait.
            var end = Time.time + seconds;
            while (!condition())
            {
                Assert.True(Time.time < end, "waited in vain");
                // A wait of 0 runs exactly one frame.
                game.Run("wait 0");
            }
        }

        [Fact]
        public void HoldingDrivesTheCarAlongTheFloorsAndReleasingBrakesItToAStop()
        {
            var game = new Session();
            game.Run("wait 1", "press", "wait 0.6");
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            // After 0.6 s of holding the car is past half its top speed and has moved forward
            // beyond z = -14.
            Assert.True(Player.CurrentSpeedRate > 0.5f);
            Assert.True(Player.MyWorldPos.z > -14f);

            game.Run("release", "wait 0.05");
            // Just after the release the car still moves, with the brake sound and marks on.
            Assert.True(Player.CurrentSpeedRate > 0f);
            Assert.True(BrakeSounds);
            Assert.True(BrakeMarks);
            // Holding again while braking ends the brake: its sound and its marks stop.
            game.Run("press", "wait 0.05");
            Assert.False(BrakeSounds);
            Assert.False(BrakeMarks);

            game.Run("wait 0.4", "release", "wait 0.6");
            // 0.6 s after the second release the car stands still and the brake sound has stopped.
            Assert.Equal(0f, Player.CurrentSpeedRate);
            Assert.False(BrakeSounds);
            // Marks left by a brake to a stop stay.
            Assert.True(BrakeMarks);
            var stopped = Player.MyWorldPos;
            game.Run("wait 1");
            Assert.Equal(stopped, Player.MyWorldPos);
            // It stands on its current floor, in the floor's middle.
            Assert.InRange(stopped.z - Player.CurrentFloor.MyWorldPos.z, -2.4f, 2.4f);
            Assert.Equal(Player.CurrentFloor.MyWorldPos.x, stopped.x, 2);
        }

        [Fact]
        public void TheProgressRateAndLevelGaugeRiseFloorByFloorToFull()
        {
            var game = new Session();
            var stage = (ThisStageManager)StageManager.Instance;
            var gauge = Object.FindObjectsOfType<GaugeBlock>().First(g => g.name == "Gauge").transform;
            game.Run("wait 1", "press");
            var seen = new System.Collections.Generic.List<int>();
            // Runs frame by frame until the player leaves Operational at the goal, checking each
            // floor once on first entry; floor 0, the start, is skipped.
            while (Player.MyState == ActorState.State.Operational)
            {
                game.Run("wait 0");
                int id = Player.CurrentFloor.FloorId;
                if (id == 0 || seen.Contains(id)) continue;
                seen.Add(id);
                // The rate is (id + 1) / 12 capped at 1: floor 5 gives 0.5, floors 11 and 12 give
                // 1.
                Assert.Equal(Mathf.Min(1f, (id + 1) / 12f), stage.ProgressRate, 4);
            }
            // Floors 1 to 12 must be entered in order with none skipped.
            Assert.Equal(Enumerable.Range(1, 12), seen);
            Assert.Equal(1f, stage.ProgressRate);
            game.Run("wait 0.5");
            // Half a second later the level gauge has grown to full width.
            Assert.Equal(1f, gauge.localScale.x, 3);
        }

        [Fact]
        public void HittingACarInNormalModePausesThePlayerAndShowsTheContinuePanelWithTheCrashKind()
        {
            // Stopped on the first road, the car is hit by a passing car; near misses need top speed.
            var game = new Session();
            game.Run("wait 1", "press", "wait 1.2", "release");
            // The hit may land on any frame within three seconds of the release.
            Until(game, () => Player.MyState != ActorState.State.Operational, 3f);

            Assert.Equal(ActorState.State.Pause, Player.MyState);
            Assert.Equal(PlayerState.Mode.Normal, Player.MyMode);
            // The failure kind is Crashed, the model's collider is off and no score was made.
            Assert.Equal("Crashed", Continue.FailureType);
            Assert.False(Player.transform.Find("Model").GetComponent<Collider>().enabled);
            Assert.Equal(0, ScoreManager.Instance.CurrentScore);
            game.Run("wait 0.4");
            // The continue panel is not up at 0.4 s but is by 0.6 s.
            Assert.False(Continue.IsActive);
            game.Run("wait 0.2");
            Assert.True(Continue.IsActive);
            // A paused player ignores touches.
            var pos = Player.MyWorldPos;
            game.Run("press", "wait 1");
            // A press while paused does not move the car.
            Assert.Equal(pos, Player.MyWorldPos);
        }

        [Fact]
        public void ACarThatLeavesTheRoadHitsTheGroundWallAndTheRunEnds()
        {
            // The car is put off the road's edge, over the ground beside it, as if thrown there.
            var game = new Session();
            game.Run("wait 1", "press", "wait 0.3", "release");
            Player.transform.position += Vector3.right * 8f;
            // The failure may come on any frame within two seconds of the shift.
            Until(game, () => Player.MyState != ActorState.State.Operational, 2f);

            Assert.Equal(ActorState.State.Pause, Player.MyState);
            // Game over comes 0.5 s after the crash, and the continue panel 0.5 s after that.
            game.Run("wait 0.6");
            Assert.True(game.Logged("stage_end(stage_name=Normal:000000, success=false)"));
            Assert.False(Continue.IsActive);
            game.Run("wait 0.5");
            Assert.True(Continue.IsActive);
            // This failure kind equals the ad manager's submerged key.
            Assert.Equal(DralavelAdManager.Instance.GetSubmergedKey, Continue.FailureType);
        }

        [Fact]
        public void InPowerUpACrashBlowsTheCarAwayForScoreAndReturnsToNormal()
        {
            var game = new Session();
            game.Run("wait 1", "press");
            // Holding builds up to power-up mode within two seconds.
            Until(game, () => Player.MyMode == PlayerState.Mode.PowerUp, 2f);
            // Still holding, only a blow-up brings the car back to normal mode.
            Until(game, () => Player.MyMode == PlayerState.Mode.Normal, 5f);
            var score = ScoreManager.Instance.CurrentScore;

            Assert.Equal(ActorState.State.Operational, Player.MyState);
            game.Run("wait 0.5");
            // Half a second after the return to normal the score has risen by 10 and an obstacle
            // has been thrown above 3 units.
            Assert.Equal(score + 10, ScoreManager.Instance.CurrentScore);
            Assert.Contains(Object.FindObjectsOfType<Obstacle>(), o => o.MyWorldPos.y > 3f);
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            // An empty failure kind means no crash was recorded.
            Assert.Equal(string.Empty, Continue.FailureType);
        }

        [Fact]
        public void ANearMissAtTopSpeedScoresWithItsPopUp()
        {
            var game = new Session();
            game.Run("wait 1", "press");
            Until(game, () => ScoreManager.Instance.CurrentScore > 0, 3f);

            // The first score equals the level's amount per near miss, made at full speed, with
            // the localised near-miss popup on screen.
            Assert.Equal(LevelManager.Instance.CurrentAddScore, ScoreManager.Instance.CurrentScore);
            Assert.Equal(1f, Player.CurrentSpeedRate);
            Assert.Contains($": {LanguageTranslater.Loc("play.nearmiss")}", game.Screen());
        }

        [Fact]
        public void FromTheSecondLevelOnAStoppedCarLeftBehindByTheCameraEndsTheRun()
        {
            var first = new Session();
            // On level 1 a car left stopped for 12 s is still operational: no frame-out there.
            first.Run("wait 1", "press", "release", "wait 12");
            Assert.Equal(ActorState.State.Operational, Player.MyState);

            // Saving level index 1 before Restart makes the new session start on level 2.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt("CurrentLevel", 1);
            var game = first.Restart();
            game.Run("wait 1", "press", "release", "wait 6");
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            // The camera moves on without the car, and within six more seconds the run pauses.
            Until(game, () => Player.MyState == ActorState.State.Pause, 6f);

            Assert.Equal("FrameOut", Continue.FailureType);
            Assert.False(Player.MyCarSkin.gameObject.activeSelf);
            // The car's skin is hidden and the car sits in the bottom tenth of the camera's view.
            Assert.True(Camera.main.WorldToViewportPoint(Player.MyWorldPos).y < 0.1f);
            game.Run("wait 1.8");
            Assert.True(Continue.IsActive);
        }

        [Fact]
        public void CoinsRaiseTheCounterAndAWholeGroupGivesPraise()
        {
            var game = new Session();
            game.Run("wait 1", "press");
            Until(game, () => MoneyManager.Instance.CurrentAmount >= 2, 2f);
            // The newline makes the match exact, so 20 or 28 would not count.
            Assert.Contains("text CoinText: 2\n", game.Screen());
            Assert.DoesNotContain(Object.FindObjectsOfType<PraiseEffect>(), p => p.gameObject.activeInHierarchy);

            // Four coins and the big one of the line: 4 x 2 + 20, and praise.
            Until(game, () => MoneyManager.Instance.CurrentAmount >= 28, 2f);
            // Until stops at 28 or more, so the equality checks that no extra coin came in the
            // same frame.
            Assert.Equal(28, MoneyManager.Instance.CurrentAmount);
            game.Run("wait 0");
            // One frame later a single praise effect is active, with the phrase Perfect!.
            var praise = Assert.Single(Object.FindObjectsOfType<PraiseEffect>(), p => p.gameObject.activeInHierarchy);
            Assert.Contains("text Phrase: Perfect!", game.Screen());

            // The phrase keeps facing the camera as it turns, then fades out after 1 s.
            Camera.main.transform.Rotate(Vector3.up * 30f);
            game.Run("wait 0");
            // After one frame the billboard's forward matches the camera's within 0.01.
            Assert.True((Camera.main.transform.forward - praise.GetComponentInChildren<Billboard>().transform.forward).magnitude < 0.01f);
            game.Run("wait 1.3");
            var phrase = praise.GetComponentInChildren<UnityEngine.UI.Text>();
            // At 1.3 s the phrase is mid-fade, its alpha between 0.2 and 0.8.
            Assert.True(phrase.enabled && phrase.color.a > 0.2f && phrase.color.a < 0.8f, $"alpha {phrase.color.a}");
        }

        [Fact]
        public void ABriefLossOfTheFloorIsNoJump()
        {
            var first = new Session();
            // Saved level index 1 makes the restarted session start on level 2.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt("CurrentLevel", 1);
            var game = first.Restart();
            game.Run("wait 1", "press");
            int jumps = 0;
            // Counts each jump the player reports.
            Player.onJumpAction += () => jumps++;
            // Level 2's movable bridge lifts the car off the floor for a frame.
            game.Run("wait 5");
            // Five seconds on level 2 bring no jump, and the car ends on the floor.
            Assert.Equal(0, jumps);
            Assert.False(Player.IsAir);
        }
    }
}
