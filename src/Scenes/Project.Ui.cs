/*
 * Registers uGUI prefab templates in Resources under the UiPrefabs path: three centred white text
 * prefabs, a spawner holder and a full-screen black fade background. Build calls BuildUi, and
 * TextPrefab gives each text prefab its own anchor, font size and language key.
 */
using Dralavel;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes
{
    public static partial class Project
    {
        public const string UiPrefabs = "DralavelPrefabs/uGUI/";

        /// <summary>
        /// The Resources prefabs the score and fade managers load when nothing is set on them.
        /// </summary>
        static partial void BuildUi()
        {
            Resources.Register(UiPrefabs + "CurrentScoreText", TextPrefab("CurrentScoreText", new Vector2(0.5f, 1f), 90, string.Empty));
            Resources.Register(UiPrefabs + "BestScore", TextPrefab("BestScore", new Vector2(0.5f, 1f), 60, "title.best"));
            Resources.Register(UiPrefabs + "AddScoreText", TextPrefab("AddScoreText", new Vector2(0.5f, 0.5f), 60, string.Empty));
            Resources.Register(UiPrefabs + "uGUISpawner", Kit.Prefab("uGUISpawner", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<Spawner>();
            }));
            Resources.Register(UiPrefabs + "FadeBackground", Kit.Prefab("FadeBackground", go =>
            {
                var rect = go.AddComponent<RectTransform>();
                // Anchors at zero and one stretch the rect over its whole parent, so the fade
                // covers the screen.
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                go.AddComponent<ImageParts>();
                go.GetComponent<Image>().color = Color.black;
            }));
        }

        static GameObject TextPrefab(string name, Vector2 anchor, int fontSize, string languageKey)
        {
            return Kit.Prefab(name, go =>
            {
                var rect = go.AddComponent<RectTransform>();
                // Both anchors meet at one point, so sizeDelta is the text's fixed size there;
                // (0.5, 1) pins it to the top centre.
                rect.anchorMin = rect.anchorMax = anchor;
                rect.sizeDelta = new Vector2(800, 160);
                var text = go.AddComponent<Text>();
                text.fontSize = fontSize;
                text.alignment = TextAnchor.MiddleCenter;
                text.color = Color.white;
                // The key is set by field name on TextParts rather than through a typed member.
                go.AddComponent<TextParts>().Set("languageKey", languageKey);
            });
        }
    }
}
