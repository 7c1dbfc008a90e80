/*
 * Builds the stage's assets: shared materials and clips, the environment, the vehicles' colour
 * table, one prefab per spawner kind collected into the spawner table, and the level tables for
 * stages A and B and the tutorial. BuildStage runs the steps in order because later ones read what
 * earlier ones set. The box mesh and materials feed every part, the enemy table is read by the
 * stage tables, and the prefab dictionary is filled before it becomes the spawner table. Floors,
 * sides and vehicles are put together from a few helpers that place scaled boxes, triggers and
 * surfaces, and most component fields are filled by name through Set.
 */
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes
{
    public static partial class Project
    {
        /// <summary>
        /// The stage's sizes. A floor is a strip RoadWidth deep along z (the player's way) and
        /// RoadLength wide along x (the crossing road); flat floors sit RoadWidth apart, the first
        /// at z = -3 RoadWidth. BilliardsRoad and HorizontalRoad hard-code half a width of 2.4.
        /// </summary>
        public const float RoadWidth = 4.8f;
        public const float RoadLength = 60f;
        /// <summary>The lane length (freeParam2) the angled roads' prefabs are built for.</summary>
        public const int LaneLength = 20;

        /// <summary>The kind-to-prefab table ObjectPutter puts from (MainScene's ObjectPutter).</summary>
        public static SpawnerTable StageSpawnerTable { get; private set; }
        /// <summary>The vehicles' colour variations, held by both stage tables.</summary>
        public static EnemyTable StageEnemyTable { get; private set; }
        /// <summary>The Environment asset at Resources "traffic-run/Environment".</summary>
        public static Dralavel.Environment StageEnvironment { get; private set; }
        /// <summary>Stage table A (ThisStageManager's default) and B; ids 0.. are levels 1..</summary>
        public static StageTable StageTableA { get; private set; }
        public static StageTable StageTableB { get; private set; }
        /// <summary>The tutorial stage, level 1 when ThisStageManager.UpdateUseTutorial(true).</summary>
        public static LevelTable TutorialLevelTable { get; private set; }

        /// <summary>
        /// The dictionary is keyed by kind, so adding a kind twice keeps only the last prefab. Its
        /// enumeration order becomes the order of the spawner table's info list.
        /// </summary>
        static readonly Dictionary<SpawnerType, GameObject> stagePrefabs = new Dictionary<SpawnerType, GameObject>();
        /// <summary>
        /// This is a unit cube shared by every part, which is sized by its transform's scale. It is
        /// null until BuildStage sets it, so every part helper must run after that.
        /// </summary>
        static Mesh stageBoxMesh;
        /// <summary>
        /// There is one material per surface kind, shared by every part that uses it, so changing
        /// one recolours them all.
        /// </summary>
        static Material stageRoadMat, stageSideRoadMat, stageGroundMat, stageWaterMat, stageRailMat, stagePropMat, stageLampMat;
        static AudioClip stageHornClip, stageTrainClip, stageAlarmClip;

        static partial void BuildStage()
        {
            // Clearing first means a second build starts from an empty table instead of keeping
            // prefabs from the first.
            stagePrefabs.Clear();
            // The mesh and the materials and clips below must be set before anything that builds
            // parts or models.
            stageBoxMesh = MakeStageBoxMesh();
            stageRoadMat = Kit.Mat("Road", new Color(0.3f, 0.3f, 0.32f));
            stageSideRoadMat = Kit.Mat("SideRoad", new Color(0.25f, 0.25f, 0.27f));
            stageGroundMat = Kit.Mat("Ground", new Color(0.45f, 0.7f, 0.35f));
            stageWaterMat = Kit.Mat("Water", new Color(0.2f, 0.45f, 0.85f));
            stageRailMat = Kit.Mat("Rail", new Color(0.45f, 0.35f, 0.3f));
            stagePropMat = Kit.Mat("Prop", new Color(0.8f, 0.8f, 0.8f));
            stageLampMat = Kit.Mat("Lamp", new Color(1f, 0.2f, 0.1f));
            stageHornClip = Kit.Clip("Horn", 0.5f);
            stageTrainClip = Kit.Clip("Train", 3f);
            stageAlarmClip = Kit.Clip("CrossingAlarm", 1.5f);

            // The environment is registered under its Resources path right after it is built.
            StageEnvironment = BuildStageEnvironment();
            Resources.Register("traffic-run/Environment", StageEnvironment);
            // The enemy table must exist before BuildStageLevelTables, because each stage table
            // reads StageEnemyTable.
            StageEnemyTable = BuildStageEnemyTable();
            StageSpawnerTable = BuildStageSpawnerTable();
            BuildStageLevelTables();
        }

        // ==================== Environment and enemies ====================

        static Dralavel.Environment BuildStageEnvironment()
        {
            // Three colour sets. Each one pairs a ground gradient with a fog colour, and the tree
            // and grass colours are the same in all three.
            var schema = Kit.Asset<ColorSchema>("ColorSchema", s => s.colorList = new List<ColorInfo>
            {
                StageColors(new Color(0.55f, 0.8f, 0.45f), new Color(0.5f, 0.74f, 0.4f), new Color(0.75f, 0.9f, 1f)),
                StageColors(new Color(0.85f, 0.75f, 0.5f), new Color(0.8f, 0.7f, 0.45f), new Color(1f, 0.85f, 0.7f)),
                StageColors(new Color(0.9f, 0.9f, 0.95f), new Color(0.82f, 0.84f, 0.9f), new Color(0.8f, 0.85f, 0.95f)),
            });
            return Kit.Asset<Dralavel.Environment>("Environment", env =>
            {
                env.colorSchema = schema;
                // Each model is the unit box scaled to the given size. TrafficSignalModel and
                // TruckModel are left at size 1.
                env.PlayerModel = StageModel("PlayerModel", new Vector3(1.8f, 1.3f, 3.8f), stagePropMat);
                env.TreeModel = StageModel("TreeModel", new Vector3(1.5f, 3f, 1.5f), stageGroundMat);
                env.TrafficSignalModel = StageModel("TrafficSignalModel", new Vector3(1f, 1f, 1f), stagePropMat);
                env.CarModel = StageModel("CarModel", new Vector3(1.8f, 1.4f, 3.8f), stagePropMat);
                env.BusModel = StageModel("BusModel", new Vector3(2.2f, 3.2f, 8f), stagePropMat);
                env.TruckModel = StageModel("TruckModel", new Vector3(1f, 1f, 1f), stagePropMat);
                env.ObstacleHeadLightColor = new Color(1f, 1f, 0.8f);
                env.ObstacleBackLightColor = new Color(1f, 0.1f, 0.1f);
                env.PlayerRoadMat = Kit.Mat("PlayerRoad", new Color(0.35f, 0.35f, 0.38f));
                env.SideRoadMat = Kit.Mat("SideRoadLine", new Color(0.25f, 0.25f, 0.27f));
                // These materials are all created white, so any colour they show has to be set on
                // them later.
                env.GroundColorMat = Kit.Mat("GroundColor", Color.white);
                env.GroundColorMat2 = Kit.Mat("GroundColor2", Color.white);
                env.DeepGroundMat = Kit.Mat("DeepGround", Color.white);
                env.AdditionalLineMat = Kit.Mat("AdditionalLine", Color.white);
                env.TreeMat = Kit.Mat("Tree", Color.white);
                env.GrassMat = Kit.Mat("Grass", Color.white);
                env.LevelGaugeColor = new Color(1f, 0.75f, 0.1f);
                env.LevelGaugeTextColor = Color.white;
            });
        }

        /// <summary>
        /// The background gradient runs from ground at 0 to ground2 at 1, fully opaque. The three
        /// road textures are blank 4 by 4 textures that are only named.
        /// </summary>
        static ColorInfo StageColors(Color ground, Color ground2, Color fog)
        {
            var background = new Gradient();
            background.SetKeys(new[] { new GradientColorKey(ground, 0f), new GradientColorKey(ground2, 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            return new ColorInfo()
                .Set("background", background)
                .Set("fogColor", fog)
                .Set("treeColor", new Color(0.2f, 0.55f, 0.25f))
                .Set("grassColor", new Color(0.35f, 0.65f, 0.3f))
                .Set("myRoadTexture", new Texture2D(4, 4) { name = "MyRoad" })
                .Set("roadTexture", new Texture2D(4, 4) { name = "Road" })
                .Set("dotRoadTexture", new Texture2D(4, 4) { name = "DotRoad" });
        }

        static EnemyTable BuildStageEnemyTable()
        {
            // The Truck entry passes no colours, so its variation list is empty.
            return Kit.Asset<EnemyTable>("EnemyTable", table => table.Set("infoList", new List<EnemyTable.EnemyInfo>
            {
                StageEnemy(SpawnerType.Car, "Red", "Blue", "Yellow"),
                StageEnemy(SpawnerType.Taxi, "Yellow", "Green"),
                StageEnemy(SpawnerType.Bus, "White", "Orange"),
                StageEnemy(SpawnerType.Truck),
            }));
        }

        /// <summary>
        /// Each texture is named by the kind followed by the colour, so Car with "Red" gives
        /// "CarRed".
        /// </summary>
        static EnemyTable.EnemyInfo StageEnemy(SpawnerType type, params string[] colours)
        {
            var info = new EnemyTable.EnemyInfo { type = type, colorVariationList = new List<Texture>() };
            foreach (var colour in colours)
            {
                info.colorVariationList.Add(new Texture2D(4, 4) { name = type + colour });
            }
            return info;
        }

        // ==================== The spawner table ====================

        static SpawnerTable BuildStageSpawnerTable()
        {
            // Floors (StageCreater puts them by LineType).
            AddStagePrefab(SpawnerType.Road, StagePlainFloor<AirSpace>("Road", SideType.Road));
            // Road, AirSpace, BuildingSpace, River and Highway all use the AirSpace component.
            // They differ only in name and in the side type GroundManager lays under them.
            AddStagePrefab(SpawnerType.AirSpace, StagePlainFloor<AirSpace>("AirSpace", SideType.Ground));
            AddStagePrefab(SpawnerType.BuildingSpace, StagePlainFloor<AirSpace>("BuildingSpace", SideType.MapObjGround));
            AddStagePrefab(SpawnerType.River, StagePlainFloor<AirSpace>("River", SideType.River));
            AddStagePrefab(SpawnerType.Highway, StagePlainFloor<AirSpace>("Highway", SideType.Highway));
            // TrainRoad and UpRoundabout can go through the same plain-floor builder because its
            // constraint requires an AirSpace type.
            AddStagePrefab(SpawnerType.TrainRoad, StagePlainFloor<TrainRoad>("TrainRoad", SideType.Train));
            AddStagePrefab(SpawnerType.UpRoundabout, StagePlainFloor<UpRoundabout>("UpRoundabout", SideType.HighRoundabout));
            AddStagePrefab(SpawnerType.Cliff, StageCliffFloor());
            // The four angled lanes share one builder. Only BilliardsTrainRoad gets a crossing
            // alarm, and Bridge lies over a river side instead of ground.
            AddStagePrefab(SpawnerType.BilliardsRoad, StageLaneFloor<BilliardsRoad>("BilliardsRoad", SideType.Ground, false));
            AddStagePrefab(SpawnerType.ThreeLineRoad, StageLaneFloor<BilliardsCarRoad>("ThreeLineRoad", SideType.Ground, false));
            AddStagePrefab(SpawnerType.BilliardsTrainRoad, StageLaneFloor<BilliardsTrainRoad>("BilliardsTrainRoad", SideType.Ground, true));
            AddStagePrefab(SpawnerType.HorizontalRoad, StageLaneFloor<HorizontalRoad>("HorizontalRoad", SideType.Ground, false));
            AddStagePrefab(SpawnerType.Bridge, StageLaneFloor<BaseBridge>("Bridge", SideType.River, false));
            AddStagePrefab(SpawnerType.MovableBridge, StageMovableBridgeFloor());
            AddStagePrefab(SpawnerType.Roundabout, StageRoundaboutFloor());
            // Both tutorial kinds use one builder, so they are built alike and differ only in
            // name.
            AddStagePrefab(SpawnerType.Tutorial_start, StageTutorialFloor("Tutorial_start"));
            AddStagePrefab(SpawnerType.Tutorial_end, StageTutorialFloor("Tutorial_end"));
            AddStagePrefab(SpawnerType.Goal, StageGoalFloor());

            // Sides (GroundManager puts them by SideType).
            AddStagePrefab(SpawnerType.Ground, StageGroundSide());
            AddStagePrefab(SpawnerType.Waterway, StageWaterwaySide());
            AddStagePrefab(SpawnerType.SideRoad, StageSideRoadSide<SideRoad>("SideRoad"));
            AddStagePrefab(SpawnerType.HighwayRoad, StageHighwaySide());
            AddStagePrefab(SpawnerType.RailRoad, StageRailRoadSide());
            AddStagePrefab(SpawnerType.HighRoundabout, StageHighRoundaboutSide());

            // Scenery, traffic and what the floors build with.
            AddStagePrefab(SpawnerType.Tree, StageTreePrefab());
            // The signal's initScale is a 0.4 by 4 by 0.4 post.
            AddStagePrefab(SpawnerType.TrafficSignal, Kit.Prefab("TrafficSignal", go => go.AddComponent<TrafficSignal>().Set("initScale", new Vector3(0.4f, 4f, 0.4f))));
            // Car and Taxi both use the Car component and differ only in name and height. These
            // cars, the Bus and the Truck all move at speed 14, and the Train at 40.
            AddStagePrefab(SpawnerType.Car, StageCarPrefab<Car>("Car", new Vector3(1.8f, 1.4f, 3.8f), 14));
            AddStagePrefab(SpawnerType.Taxi, StageCarPrefab<Car>("Taxi", new Vector3(1.8f, 1.5f, 3.8f), 14));
            AddStagePrefab(SpawnerType.Bus, StageCarPrefab<Bus>("Bus", new Vector3(2.2f, 3.2f, 8f), 14));
            AddStagePrefab(SpawnerType.Truck, StageTruckPrefab());
            AddStagePrefab(SpawnerType.Train, StageTrainPrefab());
            AddStagePrefab(SpawnerType.ObstacleSpawner, Kit.Prefab("ObstacleSpawner", go => go.AddComponent<ObstacleSpawner>()));
            AddStagePrefab(SpawnerType.MeshMaker, Kit.Prefab("MeshMaker", go => go.AddComponent<MeshMaker>()));

            // Coins and effects.
            AddStagePrefab(SpawnerType.Coin, StageCoinPrefab());
            // The speeds are clamped to 1–20 inside the builder, so BigCoinEffect's 40 becomes 20
            // and CoinEffect's 15 stays 15.
            AddStagePrefab(SpawnerType.CoinEffect, StageCoinEffectPrefab("CoinEffect", 15));
            AddStagePrefab(SpawnerType.BigCoinEffect, StageCoinEffectPrefab("BigCoinEffect", 40));
            AddStagePrefab(SpawnerType.PraiseEffect, StagePraiseEffectPrefab());

            // Each dictionary entry becomes one SpawnerInfo, so every kind appears once in the
            // table.
            var infoList = new List<SpawnerInfo>();
            foreach (var pair in stagePrefabs)
            {
                infoList.Add(new SpawnerInfo { type = pair.Key, prefab = pair.Value });
            }
            return Kit.Asset<SpawnerTable>("SpawnerTable", table => table.Set("infoList", infoList));
        }

        /// <summary>
        /// Assigning through the indexer replaces an earlier prefab for the same kind instead of
        /// throwing.
        /// </summary>
        static void AddStagePrefab(SpawnerType type, GameObject prefab) => stagePrefabs[type] = prefab;

        // ==================== Parts ====================

        static Mesh MakeStageBoxMesh()
        {
            // The corners follow the same bit scheme as the garage box, but span −0.5 to 0.5, so a
            // part's local scale equals its size. The index list holds 36 entries, twelve
            // triangles over the eight corners.
            var mesh = new Mesh { name = "Box" };
            var v = new List<Vector3>();
            for (int i = 0; i < 8; i++)
            {
                v.Add(new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f));
            }
            mesh.vertices = v.ToArray();
            mesh.triangles = new[]
            {
                0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4,
                2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5,
            };
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>A child drawn as a box of the given size around its position.</summary>
        static GameObject StagePart(string name, Transform parent, Vector3 position, Vector3 size, params Material[] materials)
        {
            // With no materials, the part gets no mesh or renderer and is only a positioned,
            // scaled holder, as RoundPart is.
            var go = Kit.Make(name, parent);
            go.transform.localPosition = position;
            go.transform.localScale = size;
            if (materials.Length > 0)
            {
                go.AddComponent<MeshFilter>().sharedMesh = stageBoxMesh;
                go.AddComponent<MeshRenderer>().sharedMaterials = materials;
            }
            return go;
        }

        /// <summary>
        /// A solid slab whose top face is at position: its box reaches size.y down from there, so
        /// moving or stretching the part keeps the top where the code puts it.
        /// </summary>
        static GameObject StageSurface(string name, Transform parent, Vector3 top, Vector3 size, Material material, string layer, string tag)
        {
            // The collider's centre moves half a unit down in local space, so after scaling it
            // reaches from the position down by size.y. For example, Water at −1.2 with height 1
            // collides from −2.2 to −1.2.
            var go = StagePart(name, parent, top, size, material);
            go.AddComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
            // Passing null for the layer or the tag leaves that value as it is.
            if (layer != null) go.layer = LayerMask.NameToLayer(layer);
            if (tag != null) go.tag = tag;
            return go;
        }

        /// <summary>The player's road: layer Floor (the player's probes), tag PlayerRoad.</summary>
        static Renderer StagePlayerRoad(string name, Transform parent, Vector3 top, Vector3 size)
            => StageSurface(name, parent, top, size, stageRoadMat, "Floor", "PlayerRoad").GetComponent<Renderer>();

        /// <summary>
        /// The size goes on the collider, not the transform, so children of a trigger keep unit
        /// scale. A collider is added only if the components did not already bring one.
        /// </summary>
        static GameObject StageTrigger(string name, Transform parent, Vector3 position, Vector3 size, params System.Type[] components)
        {
            var go = Kit.Make(name, parent, components);
            go.transform.localPosition = position;
            var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
            return go;
        }

        static GameObject StageModel(string name, Vector3 size, Material material)
        {
            // The prefab root itself is scaled, so every copy starts at the model's size.
            return Kit.Prefab(name, go =>
            {
                go.AddComponent<MeshFilter>().sharedMesh = stageBoxMesh;
                go.AddComponent<MeshRenderer>().sharedMaterial = material;
                go.transform.localScale = size;
            });
        }

        /// <summary>
        /// The effect plays once, with particle lifetime equal to its duration, and it does not
        /// start on awake unless asked. For example, the coin burst lasts 0.5.
        /// </summary>
        static ParticleSystem StageParticles(GameObject go, float duration, bool playOnAwake = false)
        {
            var ps = go.GetComponent<ParticleSystem>() ?? go.AddComponent<ParticleSystem>();
            var main = ps.main;
            main.loop = false;
            main.duration = duration;
            main.startLifetime = duration;
            main.playOnAwake = playOnAwake;
            return ps;
        }

        /// <summary>
        /// No sprite is assigned. Only the position and, for the alarm lamps, the material are set.
        /// </summary>
        static SpriteRenderer StageSprite(string name, Transform parent, Vector3 position)
        {
            var go = Kit.Make(name, parent, typeof(SpriteRenderer));
            go.transform.localPosition = position;
            return go.GetComponent<SpriteRenderer>();
        }

        static TurnaroundPoint StageTurnPoint(string name, Transform parent)
        {
            var go = Kit.Make(name, parent, typeof(BoxCollider), typeof(TurnaroundPoint));
            // The point measures its enter and exit distances by its x scale.
            go.transform.localScale = new Vector3(RoadWidth, RoadWidth, RoadWidth);
            return go.GetComponent<TurnaroundPoint>();
        }

        /// <summary>
        /// The pole is 2 high and centred at 1, so it stands from the ground to 2, where the two
        /// lamps sit 0.3 to either side. The alarm and train clips are the shared ones from
        /// BuildStage.
        /// </summary>
        static CrossingAlarm StageAlarm(Transform parent, Vector3 position)
        {
            var go = Kit.Make("CrossingAlarm", parent, typeof(Lamp), typeof(CrossingAlarm));
            go.transform.localPosition = position;
            StagePart("Pole", go.transform, new Vector3(0f, 1f, 0f), new Vector3(0.15f, 2f, 0.15f), stagePropMat);
            StageSprite("LampL", go.transform, new Vector3(-0.3f, 2f, 0f)).sharedMaterial = stageLampMat;
            StageSprite("LampR", go.transform, new Vector3(0.3f, 2f, 0f)).sharedMaterial = stageLampMat;
            return go.GetComponent<CrossingAlarm>()
                .Set("alartSound", stageAlarmClip)
                .Set("trainSound", stageTrainClip);
        }

        // ==================== Floors ====================

        /// <summary>
        /// A floor: its player's road (RoadWidth square, top at the floor's origin) across the side
        /// GroundManager lays for sideType.
        /// </summary>
        static GameObject StagePlainFloor<T>(string name, SideType sideType, System.Action<GameObject, T> build = null) where T : AirSpace
        {
            // build runs after sideType and centerFloor are set, so a callback can add children
            // and more fields on top of the plain floor. CenterFloor is RoadWidth square and 1
            // deep under the origin.
            return Kit.Prefab(name, go =>
            {
                var floor = go.AddComponent<T>();
                floor.Set("sideType", sideType)
                    .Set("centerFloor", StagePlayerRoad("CenterFloor", go.transform, Vector3.zero, new Vector3(RoadWidth, 1f, RoadWidth)));
                build?.Invoke(go, floor);
            });
        }

        static GameObject StageCliffFloor()
        {
            return Kit.Prefab("Cliff", go =>
            {
                // DeepTerrain is 8 high and centred at −6, so it fills from −10 to −2 under the
                // road, RoadLength wide.
                var deep = StagePart("DeepTerrain", go.transform, new Vector3(0f, -6f, 0f), new Vector3(RoadLength, 8f, RoadWidth), stageGroundMat);
                go.AddComponent<Cliff>()
                    .Set("centerFloor", StagePlayerRoad("CenterFloor", go.transform, Vector3.zero, new Vector3(RoadWidth, 1f, RoadWidth)))
                    .Set("deepTerrian", deep.GetComponent<Renderer>());
            });
        }

        /// <summary>
        /// An angled lane: the floor turns to the lane's direction, its player's road runs
        /// LaneLength along it between the start and end turn points.
        /// </summary>
        static GameObject StageLaneFloor<T>(string name, SideType sideType, bool hasAlarm) where T : BilliardsRoad
        {
            // The road is centred on the origin and runs 20 long, from −10 to 10 along the lane.
            // Both turn points are left at the floor's origin.
            return Kit.Prefab(name, go =>
            {
                var floor = go.AddComponent<T>();
                floor.Set("sideType", sideType)
                    .Set("centerFloor", StagePlayerRoad("CenterFloor", go.transform, Vector3.zero, new Vector3(RoadWidth, 1f, LaneLength)))
                    .Set("directAngle", 0)
                    .Set("laneLength", LaneLength)
                    .Set("startTurnaroundPoint", StageTurnPoint("StartTurnaroundPoint", go.transform))
                    .Set("endTurnaroundPoint", StageTurnPoint("EndTurnaroundPoint", go.transform));
                if (hasAlarm)
                {
                    // The alarm stands at x = 2.4 + 1 = 3.4, just beside the road, at z = −10, the
                    // lane's near end.
                    StageAlarm(go.transform, new Vector3(RoadWidth * 0.5f + 1f, 0f, -LaneLength * 0.5f));
                }
            });
        }

        /// <summary>
        /// A drawbridge leaf hinged at the floor's back edge over water; StageCreater pairs a start
        /// bridge with an end bridge, which turns the leaf round.
        /// </summary>
        static GameObject StageMovableBridgeFloor()
        {
            // The Bridge holder sits at z = −2.4, the floor's back edge. The leaf is offset +2.4
            // inside it, so it spans −2.4 to 2.4 and turning the holder swings the leaf about that
            // edge.
            return StagePlainFloor<MovableBridge>("MovableBridge", SideType.River, (go, floor) =>
            {
                var bridge = Kit.Make("Bridge", go.transform, typeof(MapObject));
                bridge.transform.localPosition = new Vector3(0f, 0f, -RoadWidth * 0.5f);
                StageSurface("Leaf", bridge.transform, new Vector3(0f, 0f, RoadWidth * 0.5f), new Vector3(RoadWidth, 0.3f, RoadWidth), stageRoadMat, "Floor", "PlayerRoad");
                var railL = StagePart("RailL", bridge.transform, new Vector3(-RoadWidth * 0.5f, 0.5f, RoadWidth * 0.5f), new Vector3(0.2f, 1f, RoadWidth), stagePropMat);
                var railR = StagePart("RailR", bridge.transform, new Vector3(RoadWidth * 0.5f, 0.5f, RoadWidth * 0.5f), new Vector3(0.2f, 1f, RoadWidth), stagePropMat);
                // Only the two rails are listed as bridge parts. The leaf is not in the list.
                floor.Set("bridge", bridge.GetComponent<MapObject>())
                    .Set("bridgePartsList", new List<Renderer> { railL.GetComponent<Renderer>(), railR.GetComponent<Renderer>() });
            });
        }

        /// <summary>
        /// A ring of the given radius: the player enters from the south after a 7-unit road, goes
        /// round the west half on waypoints and leaves north; traffic comes in along the start
        /// obstacle road and leaves along the end one, both turned by the floor's angles.
        /// </summary>
        static GameObject StageRoundaboutFloor()
        {
            // The ring's centre is radius ahead at z = 25, so with a diameter of 50 it spans z 0
            // to 50. StartPlayerRoad covers −7 to 0, EndPlayerRoad covers 50 to 57.9, and
            // CenterFloor is 58 square around the ring's centre.
            const float radius = 25f;
            return Kit.Prefab("Roundabout", go =>
            {
                var roundabout = go.AddComponent<Roundabout>();
                var round = StagePart("RoundPart", go.transform, new Vector3(0f, 0f, radius), Vector3.one);
                StagePart("Ring", round.transform, new Vector3(0f, 0.01f, 0f), new Vector3(radius * 2f, 0.02f, radius * 2f), stageRoadMat);
                var startObstacleRoad = StageObstacleRoad("StartObstacleRoad", round.transform);
                var endObstacleRoad = StageObstacleRoad("EndObstacleRoad", round.transform);
                var spawnPos = Kit.Make("ObstaclePos", startObstacleRoad.transform);
                // Traffic spawns 40 along the start road (radius + 15), turned 180° so it faces
                // back toward the ring.
                spawnPos.transform.localPosition = new Vector3(0f, 0.02f, radius + 15f);
                spawnPos.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                // Traffic leaving the ring ends in a tunnel.
                StageTrigger("Tunnel", endObstacleRoad.transform, new Vector3(0f, 1.5f, radius + 25f), new Vector3(RoadWidth, 4f, 2f), typeof(MeshFilter), typeof(MeshRenderer), typeof(Tunnel))
                    .GetComponent<MeshRenderer>().sharedMaterial = stagePropMat;

                // The floor's two turn points and two obstacle points are all left at its origin.
                roundabout.Set("radius", radius)
                    .Set("sideType", SideType.Ground)
                    .Set("centerFloor", StagePlayerRoad("CenterFloor", go.transform, new Vector3(0f, 0f, radius), new Vector3(radius * 2f + 8f, 1f, radius * 2f + 8f)))
                    .Set("startPlayerRoad", StagePlayerRoad("StartPlayerRoad", go.transform, new Vector3(0f, 0f, -3.5f), new Vector3(RoadWidth, 1f, 7f)))
                    .Set("endPlayerRoad", StagePlayerRoad("EndPlayerRoad", go.transform, new Vector3(0f, 0f, radius * 2f + 3.95f), new Vector3(RoadWidth, 1f, 7.9f)))
                    .Set("startObstacleRoad", startObstacleRoad)
                    .Set("endObstacleRoad", endObstacleRoad)
                    .Set("roundPart", round.transform)
                    .Set("obstaclePosTrans", spawnPos.transform)
                    .Set("startObstacleTurnaroundPoint", StageObstaclePoint("StartObstaclePoint", go.transform, Vector3.zero, true))
                    .Set("endObstacleTurnaroundPoint", StageObstaclePoint("EndObstaclePoint", go.transform, Vector3.zero, false))
                    .Set("directAngle", 0)
                    .Set("startTurnaroundPoint", StageTurnPoint("StartTurnaroundPoint", go.transform))
                    .Set("endTurnaroundPoint", StageTurnPoint("EndTurnaroundPoint", go.transform));
            });
        }

        /// <summary>
        /// A road from the ring outward along local +z, the direction of angle + 180 once the
        /// floor turns it by angle.
        /// </summary>
        static Renderer StageObstacleRoad(string name, Transform round)
        {
            // The road is the shared unit box with the road material and no position or scale of
            // its own.
            var road = Kit.Make(name, round, typeof(MeshFilter), typeof(MeshRenderer));
            road.GetComponent<MeshFilter>().sharedMesh = stageBoxMesh;
            road.GetComponent<MeshRenderer>().sharedMaterial = stageRoadMat;
            return road.GetComponent<MeshRenderer>();
        }

        static ObstacleTurnaroundPoint StageObstaclePoint(string name, Transform parent, Vector3 position, bool isStart)
        {
            // Each obstacle point is a 3 by 3 by 3 trigger, and isStart tells the start point from
            // the end point.
            return StageTrigger(name, parent, position, new Vector3(3f, 3f, 3f), typeof(ObstacleTurnaroundPoint))
                .GetComponent<ObstacleTurnaroundPoint>().Set("isStart", isStart);
        }

        /// <summary>
        /// The tutorial road: a busy side road; the player holding into the stop spot one floor
        /// before it freezes time until the touch lifts, and a release on the floor before that
        /// skips the stop.
        /// </summary>
        static GameObject StageTutorialFloor(string name)
        {
            return StagePlainFloor<TutorialStop>(name, SideType.Road, (go, floor) =>
            {
                // The spot sits one floor back at z = −4.8, centred 1 up, 3 high and 2 deep. Its
                // four arrows sit at z −1, −0.4, 0.2 and 0.8 inside it.
                var spot = StageTrigger("TutorialSpot", go.transform, new Vector3(0f, 1f, -RoadWidth), new Vector3(RoadWidth, 3f, 2f), typeof(TutorialSpot));
                var images = new List<SpriteRenderer>();
                for (int i = 0; i < 4; i++)
                {
                    images.Add(StageSprite("Arrow" + i, spot.transform, new Vector3(0f, 0f, -1f + i * 0.6f)));
                }
                spot.GetComponent<TutorialSpot>().Set("imageList", images);
                // The time stop shares the spot's position but is only 1 deep. It is given this
                // floor and the spot.
                var stop = StageTrigger("TutorialTimeStop", go.transform, new Vector3(0f, 1f, -RoadWidth), new Vector3(RoadWidth, 3f, 1f), typeof(TutorialTimeStop));
                stop.GetComponent<TutorialTimeStop>().Set("myRoad", floor).Set("spot", spot.GetComponent<TutorialSpot>());
                // PrevCover spans the whole floor two floors back, centred at z = −9.6, and holds
                // the time stop so it can act on it.
                StageTrigger("PrevCover", go.transform, new Vector3(0f, 1f, -RoadWidth * 2f), new Vector3(RoadWidth, 3f, RoadWidth), typeof(PrevCover))
                    .GetComponent<PrevCover>().Set("timerStop", stop.GetComponent<TutorialTimeStop>());
            });
        }

        static GameObject StageGoalFloor()
        {
            return StagePlainFloor<Goal>("Goal", SideType.Ground, (go, floor) =>
            {
                // The trigger's collider is size 1 and the transform is scaled to 4.8 by 4 by 1
                // afterwards, so the gate collider and box fill the road's width, from the ground
                // up to 4.
                var gate = StageTrigger("GoalModel", go.transform, new Vector3(0f, 2f, 0f), new Vector3(1f, 1f, 1f), typeof(MeshFilter), typeof(MeshRenderer), typeof(GoalModel));
                gate.transform.localScale = new Vector3(RoadWidth, 4f, 1f);
                gate.GetComponent<MeshFilter>().sharedMesh = stageBoxMesh;
                gate.GetComponent<MeshRenderer>().sharedMaterial = stageLampMat;
            });
        }

        // ==================== Sides ====================

        /// <summary>
        /// A ground block the length of the road; GroundManager lowers it 1.9 (striped 1.95), so its
        /// top sits 0.5 under the floors and the player only meets it off the road, as a wall.
        /// </summary>
        static GameObject StageGroundSide()
        {
            return Kit.Prefab("Ground", go =>
            {
                go.AddComponent<MeshFilter>().sharedMesh = stageBoxMesh;
                go.AddComponent<MeshRenderer>().sharedMaterial = stageGroundMat;
                go.AddComponent<BoxCollider>();
                go.AddComponent<Ground>();
                // The block is 2.8 high and centred, so lowered by 1.9 its top is at −0.5, and
                // lowered by 1.95 at −0.55.
                go.transform.localScale = new Vector3(RoadLength, 2.8f, RoadWidth);
            });
        }

        static GameObject StageWaterwaySide()
        {
            return Kit.Prefab("Waterway", go =>
            {
                go.AddComponent<BaseSide>();
                // The water's top is at −1.2 across the road's length. The banks, 4 wide, sit just
                // past each end, from 30 to 34 out, with their tops at −0.1.
                StageSurface("Water", go.transform, new Vector3(0f, -1.2f, 0f), new Vector3(RoadLength, 1f, RoadWidth), stageWaterMat, null, "Floor");
                StageSurface("BankL", go.transform, new Vector3(-RoadLength * 0.5f - 2f, -0.1f, 0f), new Vector3(4f, 3f, RoadWidth), stageGroundMat, null, null);
                StageSurface("BankR", go.transform, new Vector3(RoadLength * 0.5f + 2f, -0.1f, 0f), new Vector3(4f, 3f, RoadWidth), stageGroundMat, null, null);
            });
        }

        /// <summary>The crossing road, tagged Floor (trees leave it), where SideRoad's traffic runs.</summary>
        static GameObject StageSideRoadSide<T>(string name, System.Action<GameObject> build = null) where T : SideRoad
        {
            return Kit.Prefab(name, go =>
            {
                go.AddComponent<T>();
                // The road's top is at 0, RoadLength along x and RoadWidth deep.
                StageSurface("Road", go.transform, Vector3.zero, new Vector3(RoadLength, 1f, RoadWidth), stageSideRoadMat, null, "Floor");
                build?.Invoke(go);
            });
        }

        static GameObject StageHighwaySide()
        {
            return StageSideRoadSide<Highway>("HighwayRoad", go =>
            {
                var pillars = Kit.Make("Pillars", go.transform);
                for (int i = -2; i <= 2; i++)
                {
                    // The five pillars stand at x −24, −12, 0, 12 and 24, from the ground to 4,
                    // 0.5 beyond the road's far edge. The sign spans the road's length just above
                    // them at 4.2.
                    StagePart("Pillar" + (i + 2), pillars.transform, new Vector3(i * 12f, 2f, RoadWidth * 0.5f + 0.5f), new Vector3(0.8f, 4f, 0.8f), stagePropMat);
                }
                StagePart("Sign", go.transform, new Vector3(0f, 4.2f, RoadWidth * 0.5f + 0.5f), new Vector3(RoadLength, 0.4f, 0.6f), stagePropMat);
                go.GetComponent<Highway>().Set("pillerParent", pillars.transform);
            });
        }

        static GameObject StageRailRoadSide()
        {
            return Kit.Prefab("RailRoad", go =>
            {
                go.AddComponent<RailRoad>();
                // The rails run twice the road's length, 120. The alarm stands 3.4 to the side at
                // z = −2.4, the strip's near edge.
                StageSurface("Rails", go.transform, Vector3.zero, new Vector3(RoadLength * 2f, 1f, RoadWidth), stageRailMat, null, "Floor");
                StageAlarm(go.transform, new Vector3(RoadWidth * 0.5f + 1f, 0f, -RoadWidth * 0.5f));
            });
        }

        /// <summary>
        /// A raised ring (2.2 up) round the side's position: traffic comes in along the start road
        /// and leaves along the end road, both turned by the floor's angles.
        /// </summary>
        static GameObject StageHighRoundaboutSide()
        {
            const float radius = 25f;
            const float height = 2.2f;
            return Kit.Prefab("HighRoundabout", go =>
            {
                var side = go.AddComponent<HighRoundabout>();
                // The ring's surface is raised to height, 2.2, and is 50 across.
                var round = StagePart("RoundPart", go.transform, new Vector3(0f, height, 0f), new Vector3(radius * 2f, 0.02f, radius * 2f), stageRoadMat);
                var pillars = Kit.Make("Pillars", go.transform);
                for (int i = 0; i < 4; i++)
                {
                    var angle = Quaternion.Euler(0f, 45f + i * 90f, 0f);
                    // The four pillars stand on the rim at 45°, 135°, 225° and 315°, each 2.2 high
                    // from the ground up to the deck.
                    StagePart("Pillar" + i, pillars.transform, angle * Vector3.forward * radius + Vector3.up * height * 0.5f, new Vector3(1f, height, 1f), stagePropMat);
                }
                var start = Kit.Make("StartObstacle", go.transform);
                var end = Kit.Make("EndObstacle", go.transform);
                // Each deck is 60 long and centred at radius + 30, so it runs from the ring's edge
                // at 25 out to 85.
                StagePart("Deck", start.transform, new Vector3(0f, height, radius + 30f), new Vector3(RoadWidth, 0.02f, 60f), stageRoadMat);
                StagePart("Deck", end.transform, new Vector3(0f, height, radius + 30f), new Vector3(RoadWidth, 0.02f, 60f), stageRoadMat);
                var spawnPos = Kit.Make("ObstaclePos", start.transform);
                spawnPos.transform.localPosition = new Vector3(0f, height + 0.02f, radius + 15f);
                spawnPos.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                // The start point sits at 27 and the end point at 32 out, each 1 above the deck.
                // The spawn is at 40, turned 180° toward the ring.
                side.Set("radius", radius)
                    .Set("startObstacleTrans", start.transform)
                    .Set("endObstacleTrans", end.transform)
                    .Set("startObstacleTurnaroundPoint", StageObstaclePoint("StartObstaclePoint", start.transform, new Vector3(0f, height + 1f, radius + 2f), true))
                    .Set("endObstacleTurnaroundPoint", StageObstaclePoint("EndObstaclePoint", end.transform, new Vector3(0f, height + 1f, radius + 7f), false))
                    .Set("obstaclePosTrans", spawnPos.transform)
                    .Set("pillerParent", pillars.transform)
                    .Set("roundPart", round);
            });
        }

        // ==================== Scenery and traffic ====================

        /// <summary>
        /// Six looks (ShowTree 0 to 5): trees, a tree with stones, grass, grass with stones. The
        /// models are triggers on the Obstacle layer, so a floor's clean-up and an angled lane's
        /// clearing take them; the kinematic body lets a tree notice the road it was put on.
        /// </summary>
        static GameObject StageTreePrefab()
        {
            return Kit.Prefab("Tree", go =>
            {
                var body = go.AddComponent<Rigidbody>();
                body.isKinematic = true;
                body.useGravity = false;
                // The number after each size is how many material slots that look gets, all filled
                // with the ground material.
                var models = new List<MapModel>
                {
                    StageTreeLook<TreeModel>(go.transform, "Tree", new Vector3(1.5f, 3f, 1.5f), 3),
                    StageTreeLook<TreeModel>(go.transform, "TallTree", new Vector3(1.2f, 4.5f, 1.2f), 3),
                    StageTreeLook<TreeStoneModel>(go.transform, "TreeStone", new Vector3(2f, 3f, 2f), 4),
                    StageTreeLook<GrassModel>(go.transform, "Grass", new Vector3(1f, 0.6f, 1f), 1),
                    StageTreeLook<GrassAndStoneModel>(go.transform, "GrassStone", new Vector3(1.4f, 0.8f, 1.4f), 2),
                    StageTreeLook<GrassModel>(go.transform, "Bush", new Vector3(1.2f, 1f, 1.2f), 1),
                };
                // The root's initScale is one, while each look keeps its own size.
                go.AddComponent<Tree>().Set("treeList", models).Set("initScale", Vector3.one);
            });
        }

        static MapModel StageTreeLook<T>(Transform parent, string name, Vector3 size, int materialCount) where T : MapModel
        {
            var materials = new Material[materialCount];
            for (int i = 0; i < materialCount; i++) materials[i] = stageGroundMat;
            // The look is raised by half its height, so the centred unit box rests on the ground.
            // The trigger collider then matches the box.
            var go = StagePart(name, parent, new Vector3(0f, size.y * 0.5f, 0f), size, materials);
            go.layer = LayerMask.NameToLayer("Obstacle");
            go.AddComponent<BoxCollider>().isTrigger = true;
            return go.AddComponent<T>().Set("size", size);
        }

        /// <summary>
        /// A vehicle: the root is tagged Obstacle and carries the kinematic body; the model child is
        /// the MapModel with the solid collider on the Obstacle layer.
        /// </summary>
        static void StageVehicle(GameObject go, int speed)
        {
            // This must run after the vehicle component is added, since speed is set on the
            // Obstacle component found on the root.
            go.tag = "Obstacle";
            go.layer = LayerMask.NameToLayer("Obstacle");
            var body = go.GetComponent<Rigidbody>() ?? go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            go.GetComponent<Obstacle>().Set("speed", speed);
            var explosion = Kit.Make("Explosion", go.transform, typeof(BaseEffect));
            explosion.transform.localPosition = Vector3.up;
            // The explosion holder sits 1 up and plays 0.8 without starting on awake.
            StageParticles(explosion, 0.8f);
        }

        static void StageVehicleModel(GameObject go, Vector3 size)
        {
            var model = StagePart("Model", go.transform, Vector3.zero, size, stagePropMat);
            model.tag = "Obstacle";
            model.layer = LayerMask.NameToLayer("Obstacle");
            // The collider centre is raised half a unit, so it spans from the model's origin up to
            // size.y, above the centred drawn box.
            model.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            model.GetComponent<MeshFilter>().sharedMesh = stageBoxMesh;
            model.AddComponent<MapModel>().Set("size", size);
        }

        static void StageLights(GameObject go, Vector3 size)
        {
            // There is one headlight and one back light on each side, at ±35% of the width and 40%
            // of the height, on the front and back faces. For the 1.8 by 1.4 by 3.8 car, that is x
            // ±0.63, y 0.56, z ±1.9.
            foreach (var x in new[] { -0.35f, 0.35f })
            {
                Kit.Make("HeadLight", go.transform, typeof(SpriteRenderer), typeof(ObstacleLight))
                    .GetComponent<ObstacleLight>().Set("type", ObstacleLight.LightType.Head)
                    .transform.localPosition = new Vector3(x * size.x, size.y * 0.4f, size.z * 0.5f);
                Kit.Make("BackLight", go.transform, typeof(SpriteRenderer), typeof(ObstacleLight))
                    .GetComponent<ObstacleLight>().Set("type", ObstacleLight.LightType.Back)
                    .transform.localPosition = new Vector3(x * size.x, size.y * 0.4f, -size.z * 0.5f);
            }
        }

        static GameObject StageCarPrefab<T>(string name, Vector3 size, int speed) where T : BaseCar
        {
            return Kit.Prefab(name, go =>
            {
                // The vehicle component comes first because StageVehicle looks up the Obstacle on
                // the root to set its speed.
                go.AddComponent<T>().Set("hornSound", stageHornClip).Set("initScale", size);
                StageVehicleModel(go, size);
                StageLights(go, size);
                StageVehicle(go, speed);
            });
        }

        /// <summary>The truck builds its model from the Environment's TruckModel when it wakes.</summary>
        static GameObject StageTruckPrefab()
        {
            var size = new Vector3(2.2f, 3f, 7f);
            return Kit.Prefab("Truck", go =>
            {
                go.AddComponent<Truck>().Set("hornSound", stageHornClip).Set("initScale", size);
                StageLights(go, size);
                StageVehicle(go, 14);
            });
        }

        static GameObject StageTrainPrefab()
        {
            // The train is 40 long and moves at speed 40, and it has no lights.
            var size = new Vector3(3f, 3.6f, 40f);
            return Kit.Prefab("Train", go =>
            {
                go.AddComponent<Train>().Set("trainSound", stageTrainClip).Set("hornSound", stageHornClip);
                StageVehicleModel(go, size);
                StageVehicle(go, 40);
            });
        }

        // ==================== Coins and effects ====================

        static GameObject StageCoinPrefab()
        {
            return Kit.Prefab("Coin", go =>
            {
                go.AddComponent<MeshFilter>().sharedMesh = stageBoxMesh;
                go.AddComponent<MeshRenderer>().sharedMaterial = Kit.Mat("Coin", new Color(1f, 0.85f, 0.1f));
                // The pickup is a trigger sphere of radius 1.2. The coin has separate clips for
                // normal and big pickups.
                var trigger = go.AddComponent<SphereCollider>();
                trigger.radius = 1.2f;
                trigger.isTrigger = true;
                go.AddComponent<Coin>().Set("getSE", Kit.Clip("GetCoin", 0.3f)).Set("getBigSE", Kit.Clip("GetBigCoin", 0.5f));
            });
        }

        /// <summary>A burst that flies to the player and hides when its particles are done.</summary>
        static GameObject StageCoinEffectPrefab(string name, int speed)
        {
            return Kit.Prefab(name, go =>
            {
                // The tracker wakes before the effect, which then sets the offset it keeps.
                go.AddComponent<TargetTracker>()
                    .Set("trackType", TargetTracker.TrackType.DiffSync)
                    .Set("speed", Mathf.Clamp(speed, 1, 20));
                StageParticles(go, 0.5f);
                go.AddComponent<CoinEffect>();
            });
        }

        static GameObject StagePraiseEffectPrefab()
        {
            return Kit.Prefab("PraiseEffect", go =>
            {
                // No speed is set here, so the tracker keeps its own default, unlike the clamped
                // coin bursts.
                go.AddComponent<TargetTracker>().Set("trackType", TargetTracker.TrackType.DiffSync);
                StageParticles(go, 1.6f);
                var canvas = Kit.Make("Canvas", go.transform, typeof(RectTransform), typeof(Canvas), typeof(Billboard));
                canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
                // At a scale of 0.02, the 400 by 120 phrase becomes 8 by 2.4 world units.
                canvas.transform.localScale = Vector3.one * 0.02f;
                var phrase = Kit.Make("Phrase", canvas.transform, typeof(RectTransform), typeof(Text), typeof(TextParts));
                ((RectTransform)phrase.transform).sizeDelta = new Vector2(400f, 120f);
                var text = phrase.GetComponent<Text>();
                text.text = "Perfect!";
                text.fontSize = 80;
                text.alignment = TextAnchor.MiddleCenter;
                // The phrase has an empty language key and is hidden on awake.
                phrase.GetComponent<TextParts>().Set("languageKey", string.Empty).Set("hideOnAwake", true);
                go.AddComponent<PraiseEffect>()
                    .Set("phraseText", phrase.GetComponent<TextParts>())
                    .Set("billboard", canvas.GetComponent<Billboard>())
                    .Set("praiseSE", Kit.Clip("Praise", 1f));
            });
        }

        // ==================== Level tables ====================

        static LevelTable.Floor StageFloor(LineType type, BaseGimmick gimmick = null, int p1 = 0, int p2 = 0, float p3 = 0f, int slope = 0, int turn = 0, float step = 0f)
        {
            // Parameters that are left out stay at 0 or null. For example, a BilliardsRoad floor
            // here gets 30 as freeParam1 and LaneLength as freeParam2.
            return new LevelTable.Floor(type)
            {
                myGimmick = gimmick,
                freeParam1 = p1,
                freeParam2 = p2,
                freeParam3 = p3,
                slopeAngle = slope,
                horizontalAngle = turn,
                step = step,
            };
        }

        /// <summary>
        /// The floors array is copied into a new list in the order it is given.
        /// </summary>
        static LevelTable StageLevel(string name, params LevelTable.Floor[] floors)
            => Kit.Asset<LevelTable>(name, table => table.floorList = new List<LevelTable.Floor>(floors));

        static T StageGimmick<T>(string name, int count, bool hasPraise, bool bigOnLast, System.Action<T> build = null) where T : CoinSpawner
        {
            // gimmick is only assigned inside the callback, so the method returns whatever that
            // callback set, or null if it never ran.
            T gimmick = null;
            Kit.Prefab(name, go =>
            {
                gimmick = go.AddComponent<T>();
                gimmick.Set("maxPutCount", count).Set("hasPraise", hasPraise).Set("putBigCoinOnLast", bigOnLast);
                build?.Invoke(gimmick);
            });
            return gimmick;
        }

        /// <summary>
        /// Table A's five levels and the tutorial together place every floor kind; table B mixes
        /// them again. Levels without an entry get ThisStageManager's random stage.
        /// </summary>
        static void BuildStageLevelTables()
        {
            // The coin line puts 5 coins with praise and a big coin last, the arc puts 5 with
            // praise, and the big arc puts 2 with no praise and diffHeight 0. Each gimmick is one
            // object, reused by every floor that names it.
            var line = StageGimmick<ForwardCoinSpawner>("CoinLine", 5, true, true);
            var arc = StageGimmick<CoinSpawner>("CoinArc", 5, true, false);
            var big = StageGimmick<BigCoinSpawner>("BigCoinArc", 2, false, false, g => g.Set("diffHeight", 0));
            // L passes the lane length as freeParam2, so the angled lanes match the 20-long
            // prefabs.
            const int L = LaneLength;

            var level1 = StageLevel("Level1",
                StageFloor(LineType.AirSpace), StageFloor(LineType.Building, line), StageFloor(LineType.Road), StageFloor(LineType.Building),
                StageFloor(LineType.Signal), StageFloor(LineType.Road, arc), StageFloor(LineType.Building), StageFloor(LineType.Train),
                StageFloor(LineType.Building), StageFloor(LineType.River, big), StageFloor(LineType.Building), StageFloor(LineType.Road));
            var level2 = StageLevel("Level2",
                StageFloor(LineType.Building), StageFloor(LineType.Road), StageFloor(LineType.Cliff, line), StageFloor(LineType.Building),
                StageFloor(LineType.Highway), StageFloor(LineType.Building), StageFloor(LineType.MovableBridge), StageFloor(LineType.MovableBridge),
                StageFloor(LineType.Building, arc), StageFloor(LineType.Train), StageFloor(LineType.Signal), StageFloor(LineType.Road));
            // Each angled lane gets L as its second parameter. ThreeLineRoad and Bridge also set
            // the third.
            var level3 = StageLevel("Level3",
                StageFloor(LineType.Building), StageFloor(LineType.Building), StageFloor(LineType.BilliardsRoad, line, 30, L), StageFloor(LineType.Building),
                StageFloor(LineType.ThreeLineRoad, null, -30, L, 1f), StageFloor(LineType.Building), StageFloor(LineType.HorizontalRoad, null, 45, L),
                StageFloor(LineType.Building), StageFloor(LineType.Bridge, null, 0, L, 0f), StageFloor(LineType.Building),
                StageFloor(LineType.BilliardsTrainRoad, null, 20, L, 0f), StageFloor(LineType.Building));
            var level4 = StageLevel("Level4",
                StageFloor(LineType.Building), StageFloor(LineType.Road), StageFloor(LineType.Building), StageFloor(LineType.Roundabout, null, 90, 270, 1f),
                StageFloor(LineType.Building), StageFloor(LineType.Building), StageFloor(LineType.UpRoundabout, null, 0, 180, 1f), StageFloor(LineType.Building),
                StageFloor(LineType.Road), StageFloor(LineType.Building, arc));
            // Level 5 tries slopes of −10 and 10 and horizontal turns of 15 on ordinary floors.
            var level5 = StageLevel("Level5",
                StageFloor(LineType.Building), StageFloor(LineType.Building, null, slope: -10), StageFloor(LineType.Building, arc), StageFloor(LineType.Road, slope: 10),
                StageFloor(LineType.Building), StageFloor(LineType.Building, turn: 15), StageFloor(LineType.Road, turn: 15), StageFloor(LineType.Building),
                StageFloor(LineType.Building, line), StageFloor(LineType.Train), StageFloor(LineType.Signal), StageFloor(LineType.Road));

            // The tutorial start comes after three building floors, the third with the coin line,
            // and the end comes three floors later.
            TutorialLevelTable = StageLevel("Tutorial",
                StageFloor(LineType.Building), StageFloor(LineType.Building), StageFloor(LineType.Building, line), StageFloor(LineType.TutorialStart),
                StageFloor(LineType.Building), StageFloor(LineType.Building), StageFloor(LineType.TutorialEnd), StageFloor(LineType.Building));

            var levelB1 = StageLevel("LevelB1",
                StageFloor(LineType.Building), StageFloor(LineType.Road), StageFloor(LineType.Train), StageFloor(LineType.Building, line),
                StageFloor(LineType.Highway), StageFloor(LineType.Signal), StageFloor(LineType.River, big), StageFloor(LineType.Road));
            var levelB2 = StageLevel("LevelB2",
                StageFloor(LineType.Building), StageFloor(LineType.Road), StageFloor(LineType.Building), StageFloor(LineType.ThreeLineRoad, arc, 30, L, 1f),
                StageFloor(LineType.Building), StageFloor(LineType.Cliff), StageFloor(LineType.Train), StageFloor(LineType.Road));

            // Table A gets five levels with ids 0 to 4, and table B gets two with ids 0 and 1.
            StageTableA = BuildStageTable("StageTableA", StageType.A, level1, level2, level3, level4, level5);
            StageTableB = BuildStageTable("StageTableB", StageType.B, levelB1, levelB2);
        }

        static StageTable BuildStageTable(string name, StageType type, params LevelTable[] levels)
        {
            // Each level's id is its index in the array. The table reads StageEnemyTable, so it
            // must be built after that.
            return Kit.Asset<StageTable>(name, table =>
            {
                table.stageType = type;
                table.enemyTable = StageEnemyTable;
                table.levelList = new List<StageTable.StageInfo>();
                for (int i = 0; i < levels.Length; i++)
                {
                    table.levelList.Add(new StageTable.StageInfo { id = i, levelTable = levels[i] });
                }
            });
        }
    }
}
