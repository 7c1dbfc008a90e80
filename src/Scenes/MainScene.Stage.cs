using Dralavel;
using UnityEngine;

namespace Scenes
{
    public static partial class MainScene
    {
        /// <summary>
        /// The stage's objects: EnvironmentManager first (the Terrain, the floors and the UI texts
        /// read it while waking), GroundManager, ObjectPutter with the SpawnerTable, the stage
        /// manager with its StageCreater and tables, the Terrain and the directional light.
        /// </summary>
        static partial void BuildStageObjects()
        {
            Kit.Make<EnvironmentManager>("EnvironmentManager");
            Kit.Make<GroundManager>("GroundManager");
            Kit.Make<ObjectPutter>("ObjectPutter").Set("spawnerTable", Project.StageSpawnerTable);

            var stageManager = Kit.Make<ThisStageManager>("StageManager")
                .Set("stageTableA", Project.StageTableA)
                .Set("stageTableB", Project.StageTableB)
                .Set("tutorialStageTable", Project.TutorialLevelTable);
            stageManager.GetComponent<StageCreater>()
                .Set("roadLength", Project.RoadLength)
                .Set("roadWidth", Project.RoadWidth)
                .Set("aheadFloorCount", 8)
                .Set("behindFloorCount", 3);

            // A wide backdrop far under the stage, coloured by the level's fog colour.
            var terrain = Kit.Make("Terrain", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(Terrain));
            terrain.transform.position = new Vector3(0f, -30f, 200f);
            terrain.transform.localScale = new Vector3(1000f, 1f, 1000f);
            terrain.GetComponent<MeshRenderer>().sharedMaterial = Kit.Mat("Terrain", Color.white);

            var light = Kit.Make("Directional Light", null, typeof(Light), typeof(DirectionalLight));
            light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
            light.GetComponent<Light>().type = LightType.Directional;
        }
    }
}
