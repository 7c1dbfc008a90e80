using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scenes
{
    /// <summary>
    /// The Main scene, in the order of its hierarchy: a manager is built before the ones that read
    /// it while waking. Each area builds its objects in its partial file.
    /// </summary>
    public static partial class MainScene
    {
        public static void Build()
        {
            BuildManagers();
            BuildStageObjects();
            var canvas = BuildCanvas();
            BuildCameraRig();
            BuildPlayer();
            BuildGameManager(canvas);
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Kit.FillCurves(root);
            }
        }

        static partial void BuildManagers();
        static partial void BuildStageObjects();
        static partial void BuildCameraRig();
        static partial void BuildPlayer();

        /// <summary>The garage's panels (Shop, NewSkinNotify) under the canvas root.</summary>
        static partial void BuildShopPanels(RectTransform canvas);
        /// <summary>The cross-promotion player on the title panel.</summary>
        static partial void BuildCrossPromotion(RectTransform titlePanel);
    }
}
