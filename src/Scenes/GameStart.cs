using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// The start: builds once what the Unity project's asset files held (settings objects, tables,
    /// prefabs), registers the Main scene as the build list does and loads it, then calls what the
    /// project wires at start-up.
    /// </summary>
    public static class GameStart
    {
        public const string MainSceneName = "Main";

        public static void Boot()
        {
            Project.Build();
            Engine.RegisterScene(MainSceneName, MainScene.Build);
            Engine.LoadSceneNow(MainSceneName);
            Project.InitSettings();
        }
    }
}
