using UnityEngine;

namespace HyperCasual.RemoteConfig {
    /// <summary>
    /// The classes that inherit it are suitable for containing json data for RemoteConfig.
    /// </summary>
    public abstract class RemoteConfigJson {
        /// <summary>
        /// The original json text.
        /// </summary>
        public string Json { get; internal set; }

        /// <summary>
        /// The key name for the json text.
        /// </summary>
        public string ConfigKey { get; internal set; }
    }
}
