// Stand-in for UnityEngine.ScriptableObject and Resources (assets the start registers by path).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // A type that is not a ScriptableObject throws here. Unity logs an error and returns
            // null.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.OnScriptableObjectCreated(so);
            return so;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Registers an asset under its Resources path, as the project's Resources folder holds it.</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is ScriptableObject so) Engine.Keep(so);
        }
        internal static void Clear() => assets.Clear();

        public static Object Load(string path) => assets.TryGetValue(path, out var a) ? a : null;
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            var a = Load(path);
            if (a is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return a != null && type.IsInstanceOfType(a) ? a : null;
        }
    }
}
