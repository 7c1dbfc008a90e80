using System;

namespace HyperCasual.RemoteConfig
{
    /// <summary>
    /// Attribute for a class field or property declaration
    /// 
    /// a mark for RemoteConfigManager finding fields and properties to bind values fetched from RemoteConfig
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Field | AttributeTargets.Property,
        AllowMultiple = false
    )]
    public class RemoteConfigValueAttribute : Attribute
    {
        public string Key {
            get; set;
        }

        public RemoteConfigValueAttribute() { }

        /// <summary>
        /// A null Key makes the scan use the member's own name as the config key.
        /// </summary>
        public RemoteConfigValueAttribute(string key)
        {
            this.Key = key;
        }
    }

    /// <summary>
    /// Attribute for a class declaration
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class,
        AllowMultiple = false
    )]
    public class RemoteConfigurableAttribute : Attribute
    {
        public RemoteConfigurableAttribute() { }
    }
}
