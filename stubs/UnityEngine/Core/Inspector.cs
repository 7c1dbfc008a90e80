// Stand-in for what Unity's scene and asset loader does with the values saved in the inspector:
// the start sets a component's or asset's serialized fields by name, as a scene file would.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Inspector
    {
        static FieldInfo Field(Type type, string field)
            => FieldRules.SerializedFields(type).FirstOrDefault(f => f.Name == field)
               ?? throw new ArgumentException($"{type.Name} has no serialized field '{field}'.");

        /// <summary>Sets a serialized field (public or [SerializeField]) by name; arrays and lists convert to each other.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            var f = Field(target.GetType(), field);
            f.SetValue(target, Convert(value, f.FieldType));
            return target;
        }

        public static object Get(this object target, string field) => Field(target.GetType(), field).GetValue(target);

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is IEnumerable items && !(value is string))
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault();
                var list = items.Cast<object>().Select(i => Convert(i, elem)).ToList();
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(elem, list.Count);
                    for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
                    return arr;
                }
                var l = (IList)Activator.CreateInstance(type);
                foreach (var i in list) l.Add(i);
                return l;
            }
            if (type.IsEnum) return Enum.ToObject(type, value);
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (value is Component c && type == typeof(GameObject)) return c.gameObject;
            return System.Convert.ChangeType(value, type);
        }
    }
}
