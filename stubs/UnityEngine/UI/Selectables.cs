// Stand-in for UnityEngine.UI controls: Selectable, Button, InputField, ScrollRect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>Its own flag and every CanvasGroup up the parents (to one with ignoreParentGroups).</summary>
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.AllowsInteraction(transform);

        /// <summary>
        /// These bodies are empty here. In Unity, these handlers track the pressed and highlighted
        /// state that drives colour or sprite transitions, and pointer down also makes the object
        /// the selected one.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>A left click invokes onClick while the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = string.Empty;

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text { get => m_Text; set => SetText(value, true); }

        /// <summary>
        /// Unlike Unity, this stub applies no character limit, no content-type or line-type
        /// filtering, and updates no label. Only nulls and '\0' characters are dropped before the
        /// equality check.
        /// </summary>
        void SetText(string value, bool notify)
        {
            value = (value ?? string.Empty).Replace("\0", string.Empty);
            if (value == m_Text) return;
            m_Text = value;
            if (notify) m_OnValueChanged.Invoke(m_Text);
        }
    }

    /// <summary>
    /// Scroll view: normalized positions move the content against the viewport as in Unity, and a
    /// drag moves the content, held inside the viewport unless Unrestricted (no rubber band, no
    /// inertia).
    /// </summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [NonSerialized] Vector2 m_PointerStartLocalCursor, m_ContentStartPosition;
        [NonSerialized] bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        /// <summary>
        /// This is always the ScrollRect's own rect. Unity uses the viewport field when it is set
        /// and falls back to this transform only when it is not.
        /// </summary>
        protected RectTransform viewRect => (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        /// <summary>The viewport's rect and the content's bounds in the viewport's space, the content grown to
        /// at least the viewport's size around its pivot (Unity's UpdateBounds).</summary>
        void Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 min, out Vector2 max)
        {
            var vr = viewRect.rect;
            viewMin = vr.min;
            viewMax = vr.max;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners)
            {
                var l = (Vector2)viewRect.InverseTransformPoint(c);
                min = Vector2.Min(min, l);
                max = Vector2.Max(max, l);
            }
            var size = max - min;
            var centre = (min + max) / 2f;
            var excess = (viewMax - viewMin) - size;
            for (int axis = 0; axis < 2; axis++)
                if (excess[axis] > 0f)
                {
                    centre[axis] -= excess[axis] * (m_Content.pivot[axis] - 0.5f);
                    size[axis] += excess[axis];
                }
            min = centre - size / 2f;
            max = centre + size / 2f;
        }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            Bounds(out var viewMin, out var viewMax, out var min, out var max);
            float contentSize = max[axis] - min[axis], viewSize = viewMax[axis] - viewMin[axis];
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
                return viewMin[axis] > min[axis] ? 1f : 0f;
            return (viewMin[axis] - min[axis]) / (contentSize - viewSize);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Bounds(out var viewMin, out var viewMax, out var min, out var max);
            float hidden = (max[axis] - min[axis]) - (viewMax[axis] - viewMin[axis]);
            float contentMin = viewMin[axis] - value * hidden;
            var anchored = m_Content.anchoredPosition;
            float target = anchored[axis] + contentMin - min[axis];
            if (Mathf.Abs(anchored[axis] - target) > 0.01f)
            {
                anchored[axis] = target;
                m_Content.anchoredPosition = anchored;
            }
        }

        Vector2 CalculateOffset(Vector2 delta)
        {
            if (m_MovementType == MovementType.Unrestricted) return Vector2.zero;
            Bounds(out var viewMin, out var viewMax, out var min, out var max);
            min += delta;
            max += delta;
            var offset = Vector2.zero;
            if (m_Horizontal)
            {
                if (min.x > viewMin.x) offset.x = viewMin.x - min.x;
                else if (max.x < viewMax.x) offset.x = viewMax.x - max.x;
            }
            if (m_Vertical)
            {
                if (max.y < viewMax.y) offset.y = viewMax.y - max.y;
                else if (min.y > viewMin.y) offset.y = viewMin.y - min.y;
            }
            return offset;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        /// <summary>
        /// The body is empty. Unity zeroes the scroll velocity here, but this stub keeps no
        /// velocity.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartLocalCursor = Vector2.zero;
            UiGeometry.ToLocal(viewRect, eventData.position, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            if (!UiGeometry.ToLocal(viewRect, eventData.position, out var local)) return;
            var position = m_ContentStartPosition + (local - m_PointerStartLocalCursor);
            position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
        }
    }
}
