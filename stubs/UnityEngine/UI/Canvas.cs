// Stand-in for UnityEngine.Canvas, CanvasGroup, RenderMode, RectTransformUtility and UnityEngine.UI.CanvasScaler, GraphicRaycaster, HorizontalLayoutGroup.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }

        /// <summary>True when no canvas is above this one in the hierarchy.</summary>
        public bool isRootCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() != null) return false;
                return true;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }

        /// <summary>Whether the enabled groups up from t let raycasts through (as Graphic.Raycast checks).</summary>
        internal static bool AllowsRaycast(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.overrideSorting) return true;
            }
            return true;
        }

        /// <summary>Whether the groups up from t allow interaction (as Selectable checks).</summary>
        internal static bool AllowsInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) return true;
            }
            return true;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>A world point in screen pixels through cam; with no camera (an overlay canvas) world x and y are the screen point.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
            => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    /// <summary>Screen-point maths for overlay canvases, where a RectTransform's world x and y are screen pixels.
    /// Solved on the rect's corners, so a rect scaled to nothing holds no point.</summary>
    internal static class UiGeometry
    {
        internal static bool Contains(RectTransform rect, Vector2 screenPoint)
            => ToLocal(rect, screenPoint, out var local) && rect.rect.Contains(local);

        /// <summary>A screen point as a local point of the rect; false when the rect has no area on screen.</summary>
        internal static bool ToLocal(RectTransform rect, Vector2 screenPoint, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            var c = new Vector3[4];
            rect.GetWorldCorners(c);
            Vector2 o = c[0], e1 = (Vector2)c[3] - o, e2 = (Vector2)c[1] - o, d = screenPoint - o;
            float det = e1.x * e2.y - e1.y * e2.x;
            if (Mathf.Abs(det) < 1e-6f) return false;
            float u = (d.x * e2.y - d.y * e2.x) / det, v = (e1.x * d.y - e1.y * d.x) / det;
            var r = rect.rect;
            localPoint = new Vector2(r.xMin + u * r.width, r.yMin + v * r.height);
            return true;
        }

        internal static Vector2 Centre(RectTransform rect)
        {
            var c = new Vector3[4];
            rect.GetWorldCorners(c);
            return ((Vector2)c[0] + (Vector2)c[2]) / 2f;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }

    /// <summary>Marks a canvas as taking taps; the stand-in's EventSystem raycasts every live canvas.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }

    /// <summary>
    /// Lays the active children out in a row at their own sizes, the row centred in this rect (middle
    /// centre, no spacing, no child control). Unity rebuilds layout before drawing; here, each LateUpdate.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour
    {
        void LateUpdate()
        {
            var row = transform.children.Where(c => c.gameObject.activeSelf).OfType<RectTransform>().ToList();
            float x = -row.Sum(c => c.rect.width) / 2f;
            foreach (var child in row)
            {
                child.anchorMin = child.anchorMax = new Vector2(0.5f, 0.5f);
                child.anchoredPosition = new Vector2(x + child.rect.width * child.pivot.x, 0f);
                x += child.rect.width;
            }
        }
    }
}
