/*
 * Ties one remote config key to a typed getter and setter so a value can be pushed into its
 * target. Each binding writes its default through the setter as soon as it is built, then
 * UpdateValue reads the key through the getter and hands the result to the setter.
 * RegisterSelfWith copies the default into a shared defaults dictionary at most once per binding.
 * The long, double, bool and string subclasses only fix the type parameter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HyperCasual.RemoteConfig
{
    /// <summary>
    /// The non-generic base lets bindings of different value types sit in one collection, as the
    /// manager's string-keyed binding dictionary does.
    /// </summary>
    public abstract class RemoteConfigBinding
    {
        public string Key;

        public abstract void UpdateValue();
        public abstract void RegisterSelfWith(Dictionary<string, object> defaults);
    }

    /// <summary>
    /// Bind a remote config key to a field.
    /// 
    /// This class is not meant to be used by user solidly. The framework assumes to use this class under internally environment.
    /// </summary>
    public class RemoteConfigBinding<T> : RemoteConfigBinding
    {
        public T DefaultValue;
        public Func<string, T> Getter;
        public Action<T> Setter;

        /// <summary>
        /// Set on the first RegisterSelfWith call and never cleared, so it is per binding, not per
        /// dictionary.
        /// </summary>
        bool hasRegistered = false;

        public RemoteConfigBinding(string key, T defaultValue, Func<string, T> getter, Action<T> setter)
        {
            Key = key;
            DefaultValue = defaultValue;
            Getter = getter;
            Setter = setter;
            // Runs during construction, so the target already holds DefaultValue before any fetch;
            // a null setter throws here.
            Setter(DefaultValue);
        }

        public override void UpdateValue()
        {
            // The getter alone turns the key into a value, and whatever it returns goes to the
            // setter as is.
            Setter(Getter(Key));
        }

        public override void RegisterSelfWith(Dictionary<string, object> defaults)
        {
            // A later call is ignored even with a different dictionary: registering into A and
            // then B leaves B without this key.
            if (hasRegistered) return;

            // The indexer replaces an earlier entry under the same key instead of throwing, and
            // the value is boxed as object.
            defaults[Key] = DefaultValue;
            hasRegistered = true;
        }

        public override string ToString()
        {
            return string.Format("RemoteConfigBinding(Name:{0}, DefaultValue:{1})", Key, DefaultValue);
        }
    }

    public class RemoteConfigBindingLong : RemoteConfigBinding<long>
    {
        public RemoteConfigBindingLong(
            string name,
            long defaultValue,
            Func<string, long> getter,
            Action<long> setter
        ) : base(name, defaultValue, getter, setter)
        {
        }
    }

    public class RemoteConfigBindingDouble : RemoteConfigBinding<double>
    {
        public RemoteConfigBindingDouble(
            string name,
            double defaultValue,
            Func<string, double> getter,
            Action<double> setter
        ) : base(name, defaultValue, getter, setter)
        {
        }
    }

    public class RemoteConfigBindingBool : RemoteConfigBinding<bool>
    {
        public RemoteConfigBindingBool(
            string name,
            bool defaultValue,
            Func<string, bool> getter,
            Action<bool> setter
        ) : base(name, defaultValue, getter, setter)
        {
        }
    }

    public class RemoteConfigBindingString : RemoteConfigBinding<string>
    {
        public RemoteConfigBindingString(
            string name,
            string defaultValue,
            Func<string, string> getter,
            Action<string> setter
        ) : base(name, defaultValue, getter, setter)
        {
        }
    }

    /// <summary>
    /// Create a RemoteConfigBinding object based on the field type.
    /// 
    /// If an unknown field type is passed or any problem was found during creating RemoteConfigBinding, this method returns null.
    /// </summary>
    public class RemoteConfigBindingFactory
    {
        public static RemoteConfigBinding Create(string key, Component component, FieldInfo fieldInfo)
        {
            return null;
        }

        public static RemoteConfigBinding Create(string key, Component component, PropertyInfo propertyInfo)
        {
            return null;
        }
    }
}
