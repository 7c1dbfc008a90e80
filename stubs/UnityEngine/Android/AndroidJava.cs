// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass: calls go to a Java-side stand-in
// registered under the Java class name, else they are logged and answer the default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's class, only Call without a result and GetStatic exist, and the constructor is
    /// internal, taking the Java-side handler found for the class instead of creating a Java
    /// object.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        // The Java-side stand-in that answers: an object (instance members) or a Type (static members).
        readonly object side;

        internal AndroidJavaObject(string className, object side)
        {
            this.className = className;
            this.side = side;
        }

        public void Call(string methodName, params object[] args) => JavaRegistry.Invoke<object>(className, side, methodName, args);
        public T GetStatic<T>(string fieldName) => JavaRegistry.GetField<T>(className, side, fieldName);

        /// <summary>
        /// Frees nothing here; Unity's Dispose releases the JNI reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, JavaRegistry.Find(className))
        {
            // An unknown class name is only logged and later calls answer default, where Unity
            // throws an AndroidJavaException for the missing class.
            if (JavaRegistry.Find(className) == null) JavaRegistry.Log($"class {className}");
        }

        /// <summary>
        /// Registers the Java-side stand-in for a Java class: an object whose public members answer
        /// the calls, or a Type whose public static members do.
        /// </summary>
        public static void RegisterJavaSide(string className, object handler) => JavaRegistry.Register(className, handler);
    }

    internal static class JavaRegistry
    {
        static readonly Dictionary<string, object> sides = new Dictionary<string, object>();

        static JavaRegistry()
        {
            JavaSide.JavaSides.RegisterDefaults();
        }

        internal static void Register(string className, object handler)
        {
            if (handler == null) sides.Remove(className);
            else sides[className] = handler;
        }

        internal static object Find(string className) => className != null && sides.TryGetValue(className, out var side) ? side : null;

        static string ClassNameOf(object side)
        {
            foreach (var pair in sides)
                if (ReferenceEquals(pair.Value, side)) return pair.Key;
            return (side as Type ?? side.GetType()).FullName;
        }

        static BindingFlags Flags(object side) => BindingFlags.Public | (side is Type ? BindingFlags.Static : BindingFlags.Instance);
        static Type TypeOf(object side) => side as Type ?? side.GetType();
        static object Target(object side) => side is Type ? null : side;

        /// <summary>A call no Java side answers is logged, as "[Java] com.x.Y.method(args)".</summary>
        internal static void Log(string call) => Debug.Log("[Java] " + call);

        internal static string Show(object[] args) => string.Join(", ", args.Select(Show));
        static string Show(object arg) => arg is string s ? "\"" + s + "\"" : arg == null ? "null" : arg.ToString();

        internal static T Invoke<T>(string className, object side, string methodName, object[] args)
        {
            args = args ?? new object[0];
            var method = side == null ? null : TypeOf(side).GetMethods(Flags(side))
                .FirstOrDefault(m => m.Name == methodName && Fits(m.GetParameters(), args));
            // A missing method is logged and answers default, where Unity throws; an exception
            // inside the method is also logged and not passed on, as Unity would.
            if (method == null)
            {
                Log($"{className}.{methodName}({Show(args)})");
                return default;
            }
            try
            {
                var ps = method.GetParameters();
                var values = args.Select((a, i) => Convert(a, ps[i].ParameterType)).ToArray();
                return To<T>(method.Invoke(Target(side), values));
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return default;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                Debug.LogException(e);
                return default;
            }
        }

        internal static T GetField<T>(string className, object side, string fieldName)
        {
            try
            {
                var type = side == null ? null : TypeOf(side);
                var field = type?.GetField(fieldName, Flags(side));
                if (field != null) return To<T>(field.GetValue(Target(side)));
                var property = type?.GetProperty(fieldName, Flags(side));
                if (property != null && property.CanRead) return To<T>(property.GetValue(Target(side)));
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return default;
            }
            Log($"{className}.{fieldName}");
            return default;
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var t = ps[i].ParameterType;
                if (args[i] == null) { if (t.IsValueType) return false; continue; }
                if (t.IsInstanceOfType(args[i])) continue;
                if (!(t.IsPrimitive && args[i].GetType().IsPrimitive)) return false;
            }
            return true;
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, type);
        }

        /// <summary>A Java object answered to C# comes back wrapped, as JNI does.</summary>
        static T To<T>(object value)
        {
            if (value == null) return default;
            if (value is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(ClassNameOf(value), value);
            try { return (T)System.Convert.ChangeType(value, typeof(T)); }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                Debug.LogWarning($"[Java] cannot convert {value.GetType().Name} to {typeof(T).Name}");
                return default;
            }
        }
    }
}
