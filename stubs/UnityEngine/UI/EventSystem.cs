// Stand-in for UnityEngine.EventSystems: EventSystem with a touch input module, ExecuteEvents, UIBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    /// <summary>
    /// The event system and its touch input module. Each frame (Engine.Step calls Process after the
    /// fixed steps, before Update) touch 0 is turned into pointer events on the UI object under it,
    /// as StandaloneInputModule does for touches: enter, down, drag, up, click, exit. It runs whether or
    /// not the scene holds an EventSystem or GraphicRaycaster component.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static PointerEventData pointer;

        public static EventSystem current => systems.Count > 0 ? systems[0] : null;
        public int pixelDragThreshold { get; set; } = 10;
        static int DragThreshold => current != null ? current.pixelDragThreshold : 10;

        protected override void OnEnable() => systems.Add(this);
        protected override void OnDisable() => systems.Remove(this);

        internal static void Process()
        {
            if (Input.touchCount == 0)
            {
                if (pointer != null) Release(pointer.position);
                return;
            }
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                if (pointer != null) Release(pointer.position);
                Press(touch.position);
            }
            else if (pointer != null)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) Release(touch.position);
                else Move(touch.position);
            }
        }

        /// <summary>
        /// Stand-in API (the host's `click NAME`): whether a touch at the centre of target's rect is
        /// on the screen and lands on target or one of its children, as the raycast finds it.
        /// </summary>
        public static bool IsReachable(GameObject target)
        {
            if (target == null || !target.activeInHierarchy || !(target.transform is RectTransform rt)) return false;
            var centre = UiGeometry.Centre(rt);
            if (!new Rect(0f, 0f, Screen.width, Screen.height).Contains(centre)) return false;
            var hit = Raycast(centre).gameObject;
            return hit != null && hit.transform.IsChildOf(target.transform);
        }

        /// <summary>
        /// Stand-in API (the host's `click NAME`): taps target at the centre of its rect when the
        /// touch reaches it: pointer down to the first IPointerDownHandler up from target, pointer up
        /// to the pressed object, click to the first IPointerClickHandler up from target. Returns
        /// whether any handler got an event; an unreachable target gets nothing.
        /// </summary>
        public static bool Click(GameObject target)
        {
            if (!IsReachable(target)) return false;
            var data = NewPointer(UiGeometry.Centre((RectTransform)target.transform), new RaycastResult { gameObject = target });
            var pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = pressed ?? click;
            data.pointerClick = click;
            bool handled = pressed != null;
            if (data.pointerPress != null) handled |= ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (click != null) handled |= ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
            return handled;
        }

        static PointerEventData NewPointer(Vector2 position, RaycastResult hit) => new PointerEventData(current)
        {
            position = position,
            pressPosition = position,
            button = PointerEventData.InputButton.Left,
            eligibleForClick = true,
            pointerCurrentRaycast = hit,
        };

        static void Press(Vector2 position)
        {
            var hit = Raycast(position);
            var go = hit.gameObject;
            var p = pointer = NewPointer(position, hit);
            Hover(p, go);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerDownHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            p.pointerPress = pressed ?? click;
            p.pointerClick = click;
            p.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (p.pointerDrag != null) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.initializePotentialDrag);
        }

        static void Move(Vector2 position)
        {
            var p = pointer;
            p.delta = position - p.position;
            p.position = position;
            p.pointerCurrentRaycast = Raycast(position);
            Hover(p, p.pointerCurrentRaycast.gameObject);
            if (p.pointerDrag == null || !p.IsPointerMoving()) return;
            if (!p.dragging && (p.pressPosition - position).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.beginDragHandler);
                p.dragging = true;
            }
            if (!p.dragging) return;
            if (p.pointerPress != p.pointerDrag)
            {
                ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
                p.eligibleForClick = false;
                p.pointerPress = null;
                p.pointerClick = null;
            }
            ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.dragHandler);
        }

        static void Release(Vector2 position)
        {
            var p = pointer;
            pointer = null;
            p.delta = position - p.position;
            p.position = position;
            p.pointerCurrentRaycast = Raycast(position);
            var over = p.pointerCurrentRaycast.gameObject;
            ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (p.pointerClick != null && p.pointerClick == click && p.eligibleForClick)
                ExecuteEvents.Execute(p.pointerClick, p, ExecuteEvents.pointerClickHandler);
            if (p.pointerDrag != null && p.dragging) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.endDragHandler);
            p.dragging = false;
            p.pointerPress = null;
            p.pointerClick = null;
            p.pointerDrag = null;
            Hover(p, null);
        }

        /// <summary>Exit to the old hovered chain and enter to the new one, below their common ancestor.</summary>
        static void Hover(PointerEventData p, GameObject target)
        {
            if (p.pointerEnter == target && target != null) return;
            Transform common = null;
            if (p.pointerEnter != null && target != null)
                for (var t = target.transform; t != null && common == null; t = t.parent)
                    if (p.pointerEnter.transform.IsChildOf(t)) common = t;
            if (p.pointerEnter != null)
                for (var t = p.pointerEnter.transform; t != null && t != common; t = t.parent)
                    ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerExitHandler);
            p.pointerEnter = target;
            if (target != null)
                for (var t = target.transform; t != null && t != common; t = t.parent)
                    ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerEnterHandler);
        }

        /// <summary>
        /// Graphic raycast over every live root canvas (all taken as Screen Space - Overlay): active,
        /// enabled graphics with raycastTarget whose rect holds the point and whose canvas groups let
        /// raycasts through. The one drawn last wins: higher canvas sortingOrder, then later in the
        /// hierarchy (a child after its parent).
        /// </summary>
        internal static RaycastResult Raycast(Vector2 position)
        {
            var best = new RaycastResult();
            int drawIndex = 0;
            var roots = Object.FindObjectsOfType<Canvas>().Where(c => c.isActiveAndEnabled && c.isRootCanvas);
            foreach (var canvas in roots.ToArray())
                Walk(canvas.transform, canvas.sortingOrder, position, ref drawIndex, ref best);
            return best;
        }

        static void Walk(Transform t, int order, Vector2 position, ref int drawIndex, ref RaycastResult best)
        {
            var go = t.gameObject;
            if (!go.activeSelf) return;
            var canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.isRootCanvas)
            {
                if (!canvas.enabled) return;
                if (canvas.overrideSorting) order = canvas.sortingOrder;
            }
            foreach (var g in go.GetComponents<Graphic>())
            {
                int index = drawIndex++;
                if (!g.enabled || !g.raycastTarget || !(t is RectTransform rt)) continue;
                if (!UiGeometry.Contains(rt, position) || !CanvasGroup.AllowsRaycast(t)) continue;
                if (best.gameObject == null || order > best.sortingOrder || (order == best.sortingOrder && index > best.depth))
                    best = new RaycastResult { gameObject = go, sortingOrder = order, depth = index };
            }
            foreach (var child in t.children.ToArray()) Walk(child, order, position, ref drawIndex, ref best);
        }
    }

    /// <summary>Sends events to the live handlers (enabled behaviours on active objects) of a GameObject.</summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T t)) throw new ArgumentException($"Invalid type: {data?.GetType()} passed to event expecting {typeof(T)}");
            return t;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        /// <summary>Executes on root or the first object up its parents that handles T; returns that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }
}
