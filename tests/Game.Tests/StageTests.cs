/*
 * Checks the stage the game builds from its level tables by starting a Session, playing it with
 * host commands and then reading the scene through FindObjectsOfType. Helpers reach the
 * StageCreater on the StageManager singleton and the player on the game manager, and Floors sorts
 * every BaseFloor by TotalFloorId, so list order is laying order. AtLevel writes the level index
 * into encrypted player prefs and then restarts, so the second run builds that level. Positions
 * are measured in road widths, one floor per width along z, and the tutorial tests share
 * RestartWithTheTutorial to get a stage rebuilt with the tutorial on.
 */
using System.Linq;
using Dralavel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The stage as the start builds it and the host plays it: the level table laid floor by floor,
    /// traffic and crossings, coins, the goal and the tutorial table.
    /// </summary>
    public class StageTests
    {
        /// <summary>
        /// The stride between floor origins along z; half of it locates a floor's front and back
        /// edges.
        /// </summary>
        const float Width = Scenes.Project.RoadWidth;

        /// <summary>
        /// A property rather than a cached field, so after a restart replaces the StageManager it
        /// reaches the new one.
        /// </summary>
        static StageCreater Creater => StageManager.Instance.GetComponent<StageCreater>();
        /// <summary>
        /// The cast relies on the running game manager being ThisGameManager, which holds the
        /// player.
        /// </summary>
        static PlayerProvider Player => ((ThisGameManager)GameManager.Instance).Player;
        /// <summary>The floors laid in the scene now, from the oldest kept to the newest; released ones are inactive.</summary>
        static System.Collections.Generic.List<BaseFloor> Floors => Object.FindObjectsOfType<BaseFloor>().OrderBy(f => f.TotalFloorId).ToList();

        /// <summary>
        /// The first session only provides a data folder to write the level index into; the
        /// restarted session builds that level and is returned. Index 3 is level four, as the
        /// roundabout test uses it.
        /// </summary>
        static Session AtLevel(int index)
        {
            var first = new Session();
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt("CurrentLevel", index);
            return first.Restart();
        }

        /// <summary>
        /// Compares the distance between the vectors, not each component, against 0.01 units by
        /// default.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
            => Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, was {actual}");

        [Fact]
        public void LevelOneIsLaidFromItsTableEndToEndWithIdsAndLinks()
        {
            var game = new Session();
            game.Run("wait 1");

            // After one second eight floors are laid with ids 0 to 7 at z = (id − 3) × Width, so
            // floor 3 sits at the origin and floor 0 three widths behind it.
            var floors = Floors;
            Assert.Equal(8, floors.Count);
            var kinds = new[] { SpawnerType.AirSpace, SpawnerType.BuildingSpace, SpawnerType.Road, SpawnerType.BuildingSpace,
                SpawnerType.BuildingSpace, SpawnerType.Road, SpawnerType.BuildingSpace, SpawnerType.TrainRoad };
            for (int i = 0; i < floors.Count; i++)
            {
                Assert.Equal(i, floors[i].FloorId);
                Assert.Equal(kinds[i], floors[i].MySpawnerType);
                Near(new Vector3(0f, 0f, (i - 3) * Width), floors[i].MyWorldPos);
                // NextFloor links each floor to the one laid after it; the newest has no link yet
                // because more floors are still to come, which is also why IsCreatedAllFloor is
                // false.
                Assert.Same(i + 1 < floors.Count ? floors[i + 1] : null, floors[i].NextFloor);
            }
            Assert.Same(floors[0], Creater.FirstFloor);
            Assert.False(Creater.IsCreatedAllFloor);
            // The signal row (floor 4) has its traffic signal beside the road; no other floor has one.
            var signal = Assert.Single(Object.FindObjectsOfType<TrafficSignal>());
            // Compared along z only, to two decimal places.
            Assert.Equal(floors[4].MyWorldPos.z, signal.transform.position.z, 2);
            // The host's screen text has one line per item; the line starting "player:" pins the
            // player's state and start position.
            Assert.Equal("player: Ignore Normal at (0.00, 0.00, -14.40)", game.Screen().Split('\n').First(l => l.StartsWith("player:")));
        }

        [Fact]
        public void SlopedAndTurnedFloorsJoinTheFloorBeforeThemAtTheEdge()
        {
            // Level index 4 contains sloped and turned floors; pressing and driving for 1.5
            // seconds lays further floors before the joints are checked.
            AtLevel(4).Run("wait 1", "press", "wait 1.5");

            var floors = Floors;
            Assert.Contains(floors, f => f.SlopeAngle != 0);
            Assert.Contains(floors, f => f.HorizontalAngle != 0);
            for (int i = 1; i < floors.Count; i++)
            {
                var prev = floors[i - 1].transform;
                var floor = floors[i].transform;
                // Returns a corner of a floor: forward ±1 picks its front or back edge and right
                // ±1 its right or left side, each half a width from the centre along the floor's
                // own axes.
                Vector3 Edge(Transform t, float forward, float right) => t.position + t.forward * forward * Width / 2 + t.right * right * Width / 2;
                // A turn hinges on one corner of the joint; a straight or sloped joint meets at both.
                bool left = (Edge(prev, 1, -1) - Edge(floor, -1, -1)).magnitude < 0.02f;
                bool right = (Edge(prev, 1, 1) - Edge(floor, -1, 1)).magnitude < 0.02f;
                Assert.True(left || right, $"floor {floors[i].FloorId} does not join floor {floors[i - 1].FloorId}");
                if (floors[i].HorizontalAngle == floors[i - 1].HorizontalAngle) Assert.True(left && right);
            }
        }

        [Fact]
        public void AnAngledRoadsGroundTilesFollowItsCentreLine()
        {
            // Level index 2 has three BilliardsRoad floors whose direction is not straight along
            // z.
            AtLevel(2).Run("wait 1");

            var roads = Object.FindObjectsOfType<BilliardsRoad>();
            Assert.Equal(3, roads.Length);
            foreach (var road in roads)
            {
                var pos = road.MyWorldPos;
                // A road's ground tiles are picked by z alone, from 4 units before its start to 4
                // after its end, which must take three or four tiles.
                var tiles = Object.FindObjectsOfType<Ground>().Select(g => g.transform.position)
                    .Where(p => p.z > pos.z - 4f && p.z < road.EndPos.z + 4f).ToList();
                Assert.InRange(tiles.Count, 3, 4);
                foreach (var tile in tiles)
                    Assert.Equal(pos.x + (tile.z - pos.z) * road.Forward.x / road.Forward.z, tile.x, 1);
            }
        }

        [Fact]
        public void FloorsAheadAreCreatedAsFloorsArePassedAndTheLastIsTheGoal()
        {
            var game = new Session();
            // Press without release keeps the player driving; the loop samples every 0.1 seconds
            // until the player leaves the Operational state or reaches floor 12.
            game.Run("wait 1", "press");
            int reached = 0;
            while (Player.MyState == ActorState.State.Operational && reached < 12)
            {
                game.Run("wait 0.1");
                reached = Player.CurrentFloor.FloorId;
                var floors = Floors;
                // Eight floors stay laid from the one the player is on, and at most three passed ones are kept.
                Assert.Equal(System.Math.Min(reached + 7, 12), floors.Last().FloorId);
                // On floor 8, for example, the oldest floor still laid may be floor 4 or later.
                Assert.True(floors[0].FloorId >= reached - 3 - 1, $"floor {floors[0].FloorId} kept at floor {reached}");
                // Ids are contiguous: each floor's id is one more than the one before it, so no
                // gap opens in the middle of the list.
                Assert.True(floors.Take(floors.Count - 1).Select(f => f.FloorId).SequenceEqual(floors.Skip(1).Select(f => f.FloorId - 1)));
            }

            var goal = Floors.Last();
            Assert.Equal(SpawnerType.Goal, goal.MySpawnerType);
            Assert.Equal(12, goal.FloorId);
            Assert.Null(goal.NextFloor);
            Assert.True(Creater.IsCreatedAllFloor);
            // The goal, id 12, sits at (12 − 3) × Width, the same stride as the start of level
            // one.
            Near(new Vector3(0f, 0f, 9 * Width), goal.MyWorldPos);
        }

        [Fact]
        public void RoadsSendCarsAlongTheirLanesAndACrossingRingsThenSendsATrain()
        {
            // No initial wait: the loop steps from the very start so the crossing's warning is
            // seen before the train appears.
            var game = new Session();
            bool lampLit = false, alarmSounded = false;
            while (!Object.FindObjectsOfType<Train>().Any())
            {
                // Time.time bounds the loop at ten game seconds.
                Assert.True(Time.time < 10f, "no train came");
                game.Run("wait 0");
                // The flags are or-ed, so a lamp or alarm seen on any step counts even if it stops
                // before the train appears.
                lampLit |= Object.FindObjectsOfType<CrossingAlarm>().Any(a => a.GetComponentsInChildren<SpriteRenderer>().Any(r => r.enabled));
                alarmSounded |= Object.FindObjectsOfType<AudioSource>().Any(a => a.clip != null && a.clip.name == "CrossingAlarm" && a.isPlaying);
            }
            Assert.True(lampLit);
            Assert.True(alarmSounded);

            game.Run("wait 1");
            var roads = Floors.Where(f => f.MySpawnerType == SpawnerType.Road).ToArray();
            // Cars are all obstacles except trains and those already crashed.
            var cars = Object.FindObjectsOfType<Obstacle>().Where(o => !(o is Train) && !o.IsCrash).ToArray();
            Assert.NotEmpty(cars);
            var train = Object.FindObjectsOfType<Train>().Single();
            var rail = Floors.Single(f => f.MySpawnerType == SpawnerType.TrainRoad);
            // The train runs on the rail floor's z line, to two decimal places.
            Assert.Equal(rail.MyWorldPos.z, train.MyWorldPos.z, 2);
            foreach (var car in cars)
            {
                // Each runs in a lane a quarter width off its road's middle, across the player's way.
                Assert.Contains(roads, r => Mathf.Abs(Mathf.Abs(car.MyWorldPos.z - r.MyWorldPos.z) - Width / 4) < 0.01f);
                // Cars head along plus or minus x, across the player's route along z.
                Assert.Equal(1f, Mathf.Abs(car.transform.forward.x), 2);
            }
            var before = cars.ToDictionary(c => c, c => c.MyWorldPos);
            var trainBefore = train.MyWorldPos;
            game.Run("wait 0.5");
            // Cars that were deactivated or crashed during the half second are skipped.
            foreach (var car in cars.Where(c => c.gameObject.activeInHierarchy && !c.IsCrash))
            {
                // Distance along its own heading over 0.5 seconds is 14 × 0.5 = 7 units, compared
                // to the nearest unit.
                Assert.Equal(14f * 0.5f, Vector3.Dot(car.MyWorldPos - before[car], car.transform.forward), 0);
            }
            // The train covers 40 × 0.5 = 20 units along its heading in the same half second.
            Assert.Equal(40f * 0.5f, Vector3.Dot(train.MyWorldPos - trainBefore, train.transform.forward), 0);
        }

        [Fact]
        public void OnLevelFourTrafficComesInToEachRoundaboutsRing()
        {
            // Level index 3 has one Roundabout and one HighRoundabout; no command runs first, and
            // the loop steps until both rings are reached or eight game seconds pass.
            var game = AtLevel(3);
            var rings = Object.FindObjectsOfType<Roundabout>().Select(r => r.transform.Find("RoundPart"))
                .Concat(Object.FindObjectsOfType<HighRoundabout>().Select(r => r.transform.Find("RoundPart"))).ToList();
            Assert.Equal(2, rings.Count);
            while (rings.Count > 0)
            {
                Assert.True(Time.time < 8f, "no traffic on the ring");
                game.Run("wait 0");
                // Round the ring on its waypoints, radius 25.
                rings.RemoveAll(ring => Object.FindObjectsOfType<Obstacle>().Any(o => !o.IsKinematic && Mathf.Abs((o.MyWorldPos - ring.position).magnitude - 25f) < 1f));
            }
        }

        [Fact]
        public void AFloorsCoinGimmickLaysItsCoinsOverTheFloor()
        {
            // After one second level one holds ten coins, five over floor 1 and five over floor 5;
            // sorting by z keeps each group together.
            new Session().Run("wait 1");

            var coins = Object.FindObjectsOfType<Coin>().OrderBy(c => c.MyWorldPos.z).ToArray();
            Assert.Equal(10, coins.Length);
            // Floor 1's line: five coins 2.5 apart from its middle, the last one big.
            var line = coins.Take(5).ToArray();
            var floor1 = Floors[1].MyWorldPos;
            for (int i = 0; i < 5; i++)
            {
                // Coin i sits 1 above the floor's middle and 2.5 × i ahead, so the fifth is 10
                // units ahead.
                Near(floor1 + new Vector3(0f, 1f, i * 2.5f), line[i].MyWorldPos);
                Near(i < 4 ? Vector3.one * 0.5f : new Vector3(1f, 0.8f, 1f), line[i].MyScale);
            }
            // Floor 5's arc starts 1.2 over the floor's front edge and falls.
            var arc = coins.Skip(5).ToArray();
            // The front edge is half a width ahead of the floor's middle in z.
            Near(Floors[5].MyWorldPos + new Vector3(0f, 1.2f, Width / 2), arc[0].MyWorldPos);
            for (int i = 1; i < 5; i++)
            {
                // Each coin is lower than the one before while the z step stays 2.5, so the arc
                // falls in even strides.
                Assert.True(arc[i].MyWorldPos.y < arc[i - 1].MyWorldPos.y);
                Assert.Equal(2.5f, arc[i].MyWorldPos.z - arc[i - 1].MyWorldPos.z, 2);
            }
        }

        [Fact]
        public void ThePlayerEnteringTheGoalClearsTheLevelOnce()
        {
            var game = new Session();
            // Holding for eight seconds takes the player into level one's goal; the three seconds
            // after release would log a second clear if one happened.
            game.Run("wait 1", "press", "wait 8", "release", "wait 3");

            Assert.Equal(ActorState.State.Goal, Player.MyState);
            Assert.Contains("panels: Game, LevelClear", game.Screen());
            // The level clears once, however long the player stays in the goal.
            Assert.Single(game.Log.Split('\n'), l => l.StartsWith("[Analytics] stage_end(stage_name=Normal:000000, success=true)"));
            // The score is posted exactly once as well.
            Assert.Single(game.Log.Split('\n'), l => l.StartsWith("[Analytics] post_score("));
        }

        /// <summary>
        /// A crash and the continue panel's cancel restart the stage; the caller turns the tutorial
        /// on for the new scene between its wake and its start, where the stage is built.
        /// </summary>
        static void RestartWithTheTutorial(Session game)
        {
            // Kept so the loop can tell when the restart has replaced the StageManager singleton.
            var old = StageManager.Instance;
            // The press and the waits lead to the crash and the continue panel; clicking cancel
            // starts the restart.
            game.Run("wait 1", "press", "wait 1.2", "release", "wait 3", "click CancelButton");
            while (StageManager.Instance == old) game.Run("wait 0");
            ((ThisStageManager)StageManager.Instance).UpdateUseTutorial(true);
            // One second lets the rebuilt stage lay its floors with the tutorial on.
            game.Run("wait 1");
        }

        [Fact]
        public void WithTheTutorialOnLevelOneStopsTimeAtTheSpotWhileThePlayerHolds()
        {
            var game = new Session();
            RestartWithTheTutorial(game);
            // With the tutorial on, the table begins with three building spaces and then the
            // tutorial start floor.
            Assert.Equal(new[] { SpawnerType.BuildingSpace, SpawnerType.BuildingSpace, SpawnerType.BuildingSpace, SpawnerType.Tutorial_start },
                Floors.Take(4).Select(f => f.MySpawnerType));
            // No tap-and-hold hint is active before the first press.
            Assert.DoesNotContain(Object.FindObjectsOfType<TapAndHoldOperationViewer>(), v => v.IsActive);

            game.Run("press");
            // Steps until the tutorial sets timeScale to 0, failing after ten game seconds.
            while (Time.timeScale > 0f)
            {
                Assert.True(Time.time < 10f, "time never stopped");
                game.Run("wait 0");
            }
            // The stop with the lowest z is the one the player reaches first.
            var stop = Object.FindObjectsOfType<TutorialStop>().OrderBy(t => t.MyWorldPos.z).First();
            var spot = stop.GetComponentInChildren<TutorialSpot>();
            var pos = Player.MyWorldPos;
            // A full second of waiting while time is stopped must leave the player exactly where
            // it was.
            game.Run("wait 1");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(pos, Player.MyWorldPos);
            Assert.False(stop.IsReleased);
            // The hint is lit and flashes two of its four arrows at a time.
            Assert.Equal(2, spot.GetComponentsInChildren<SpriteRenderer>().Count(r => r.enabled && r.color == Color.white));

            // Releasing resumes time, marks the stop released and leaves the player halted behind
            // the stop floor's back edge, half a width before its middle.
            game.Run("release", "wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(stop.IsReleased);
            Assert.Equal(0f, Player.CurrentSpeedRate);
            Assert.True(Player.MyWorldPos.z < stop.MyWorldPos.z - Width / 2);
            // Once released, every hint arrow turns gray.
            Assert.All(spot.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(Color.gray, r.color));
        }

        [Fact]
        public void AnEarlyReleaseOnTheCoverBeforeTheSpotSkipsTheTimeStop()
        {
            var game = new Session();
            RestartWithTheTutorial(game);
            var stop = Object.FindObjectsOfType<TutorialStop>().OrderBy(t => t.MyWorldPos.z).First();

            // Releasing after 0.6 seconds happens on the cover floor before the spot; the stop
            // then counts as released and its time stop can't be used.
            game.Run("press", "wait 0.6", "release", "wait 0.5");
            Assert.True(stop.IsReleased);
            Assert.False(stop.GetComponentInChildren<TutorialTimeStop>().canUse);

            game.Run("press");
            // Pressing again and driving past the stop's z, time never pauses on any step.
            while (Player.MyWorldPos.z < stop.MyWorldPos.z)
            {
                game.Run("wait 0");
                Assert.Equal(1f, Time.timeScale);
            }
        }
    }
}
