using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// The project's assets: settings objects, tables and prefab templates, registered in Resources
    /// where the code loads them by path. Each area builds its own in its partial file.
    /// </summary>
    public static partial class Project
    {
        public static void Build()
        {
            LayerMask.DefineLayers("Obstacle", "Floor", "CrashedObstacle", "Player", "UI Obj");
            BuildServices();
            BuildAds();
            BuildStage();
            BuildPlayer();
            BuildGarage();
            BuildUi();
        }

        /// <summary>
        /// What a Unity project wires at start-up: each settings object's Init().
        /// </summary>
        public static void InitSettings()
        {
            InitServices();
        }

        static partial void BuildServices();
        static partial void BuildAds();
        static partial void BuildStage();
        static partial void BuildPlayer();
        static partial void BuildGarage();
        static partial void BuildUi();
        static partial void InitServices();
    }
}
