using System;
using System.Linq;
using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// What the start builds with: objects, UI rectangles, placeholder art and assets.
    /// </summary>
    public static class Kit
    {
        public static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                go.layer = parent.gameObject.layer;
            }
            return go;
        }

        public static T Make<T>(string name, Transform parent = null) where T : Component
        {
            return Make(name, parent, typeof(T)).GetComponent<T>();
        }

        /// <summary>
        /// A UI rectangle: anchors, position from the anchors and size, as the Rect Transform
        /// inspector holds them.
        /// </summary>
        public static RectTransform Ui(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 position, Vector2 size, params Type[] components)
        {
            var go = Make(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            var rect = (RectTransform)go.transform;
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.sizeDelta = size;
            rect.anchoredPosition = position;
            go.layer = LayerMask.NameToLayer("UI");
            return rect;
        }

        /// <summary>
        /// A UI rectangle that fills its parent.
        /// </summary>
        public static RectTransform Fill(string name, Transform parent, params Type[] components)
        {
            return Ui(name, parent, Vector2.zero, Vector2.one, Vector2.zero, Vector2.zero, components);
        }

        /// <summary>
        /// A prefab template: kept as an asset outside the scene; Instantiate makes live copies.
        /// </summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            return Engine.BuildAsset(() =>
            {
                var go = new GameObject(name);
                build(go);
                FillCurves(go);
                return go;
            });
        }

        /// <summary>
        /// A ScriptableObject asset.
        /// </summary>
        public static T Asset<T>(string name, Action<T> build = null) where T : ScriptableObject
        {
            return Engine.BuildAsset(() =>
            {
                var asset = ScriptableObject.CreateInstance<T>();
                asset.name = name;
                build?.Invoke(asset);
                return asset;
            });
        }

        /// <summary>
        /// Gives every animation curve left empty in the hierarchy's components the inspector's
        /// plain 0 to 1 ramp, which the tweens need.
        /// </summary>
        public static void FillCurves(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        if (field.FieldType == typeof(AnimationCurve) && (!(field.GetValue(component) is AnimationCurve curve) || curve.length == 0))
                        {
                            field.SetValue(component, AnimationCurve.Linear(0f, 0f, 1f, 1f));
                        }
                    }
                }
            }
        }

        public static Material Mat(string name, Color color)
        {
            return new Material(Shader.Find("Standard")) { name = name, color = color };
        }

        public static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, Mathf.RoundToInt(seconds * 44100), 1, 44100, false);
        }
    }
}
