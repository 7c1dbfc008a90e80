// Stand-in for UnityEngine.GameObject: components, activation, tags, layers, finds, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal SceneKind sceneKind;
        [NonSerialized] internal bool wasActive;
        bool active = true;
        Transform trans;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneKind = Engine.BuildingAssets ? SceneKind.Asset : SceneKind.Scene;
            trans = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(trans);
            if (sceneKind != SceneKind.Asset) Engine.Register(this);
            else Engine.RegisterAsset(this);
            wasActive = activeInHierarchy;
            foreach (var t in components.Where(t => t != typeof(Transform) && t != typeof(RectTransform))) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public Transform transform => trans;
        internal void ReplaceTransform(Transform t) { components[components.IndexOf(trans)] = t; t.gameObject = this; trans = t; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, here and in CompareTag and the tag finds.
        /// Unity reports an error for a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (trans.parent == null || trans.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => trans.root.gameObject.sceneKind == SceneKind.Asset;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.UpdateActivation(this);
        }

        internal void SetActiveSilently(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // Only the first two required types are read here. Unity's RequireComponent can also
            // name a third, m_Type2, which this code does not add.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(trans is RectTransform)) RectTransform.Replace(trans);
                return trans;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.InitSerializedFields(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in trans.children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants()) yield return g;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
            => Visible(this, includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        static IEnumerable<GameObject> Visible(GameObject g, bool includeInactive)
        {
            if (!includeInactive && !g.activeSelf) yield break;
            yield return g;
            foreach (var child in g.trans.children.ToArray())
                foreach (var d in Visible(child.gameObject, includeInactive)) yield return d;
        }

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Behaviours on an inactive object still receive the message in this stub. Unity sends
            // no messages to inactive objects.
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                received |= Engine.Send(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var root in Engine.GameObjects.Where(g => g.trans.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = parts.Length == 1 ? root.trans : root.trans.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.GameObjects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Engine.GameObjects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
