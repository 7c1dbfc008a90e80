// Stand-in for Unity's serializer rules, and Instantiate's deep copy of a hierarchy that remaps
// references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class FieldRules
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> allFieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public fields and [SerializeField] private ones, not static, const, readonly or [NonSerialized].</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && !f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType)));
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>Every instance field of an engine stand-in type, less its [NonSerialized] bookkeeping.</summary>
        static FieldInfo[] EngineFields(Type type)
        {
            if (allFieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsNotSerialized && !f.IsInitOnly));
            return allFieldCache[type] = list.ToArray();
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsSerializableClass(Type t)
            => t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string)
               && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericTypeDefinition;

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An array or list whose elements are themselves arrays or lists passes this test
            // here, unlike Unity, whose serializer skips nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine";
            return IsSerializableClass(t);
        }

        /// <summary>Copies the serialized state of one object into another, as Instantiate does.</summary>
        internal static void CopyFields(object from, object to, Func<Object, Object> remap)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            foreach (var f in engine ? EngineFields(from.GetType()) : SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), remap, 0, engine));
        }

        static object CopyValue(object value, Func<Object, Object> remap, int depth, bool engine)
        {
            switch (value)
            {
                // A null field of a [Serializable] class stays null in the copy here, unlike
                // Unity, where Instantiate gives such a field a new default instance.
                case null: return null;
                case Object o: return remap(o);
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), remap, depth + 1, engine), i);
                    return arr;
                case IList l when IsList(value.GetType()):
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(CopyValue(item, remap, depth + 1, engine));
                    return list;
            }
            var t = value.GetType();
            // Beyond seven nested levels the clone shares the original's object instead of copying
            // it, while Unity's serializer has a depth limit of ten.
            if (t.IsPrimitive || t.IsEnum || depth > 7) return value;
            if (IsSerializableClass(t) || (t.IsValueType && !t.IsPrimitive))
            {
                if (t.IsValueType && t.Namespace == "UnityEngine") return value;
                var copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
                foreach (var f in t.Assembly == typeof(Object).Assembly ? EngineFields(t) : SerializedFields(t))
                    f.SetValue(copy, CopyValue(f.GetValue(value), remap, depth + 1, engine));
                return copy;
            }
            return engine ? value : null;
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                FieldRules.CopyFields(so, copy, o => o);
                copy.name = so.name + "(Clone)";
                Engine.OnScriptableObjectCreated(copy);
                return copy;
            }
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                FieldRules.CopyFields(original, copy, o => o);
                copy.name = original.name;
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Engine.BuildAsset<object>(() => { root = CopyObject(go, map); return null; });
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    FieldRules.CopyFields(c, pair.Value, o => o != null && map.TryGetValue(o, out var m) ? m : o);
            foreach (var pair in map)
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).SetEnabledSilently(b.enabled);
            root.name = go.name + "(Clone)";

            var t = root.transform;
            if (parent != null) t.SetParentSilently(parent);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null || worldPositionStays) { t.position = go.transform.position; t.rotation = go.transform.rotation; }

            foreach (var g in root.SelfAndDescendants()) g.sceneKind = Engine.BuildingAssets ? SceneKind.Asset : SceneKind.Scene;
            if (!root.IsAsset) Engine.Adopt(root);
            return original is Component oc ? map[oc] : root;
        }

        static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
            {
                tag = src.tag, layer = src.layer
            };
            if (!src.activeSelf) dst.SetActiveSilently(false);
            map[src] = dst;
            map[src.transform] = dst.transform;
            FieldRules.CopyFields(src.transform, dst.transform, o => o);
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
                CopyObject(child.gameObject, map).transform.SetParentSilently(dst.transform, false);
            return dst;
        }
    }
}
