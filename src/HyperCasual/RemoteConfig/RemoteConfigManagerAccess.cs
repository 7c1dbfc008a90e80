using System;
using UnityEngine;

namespace HyperCasual.RemoteConfig {
    public partial class RemoteConfigManager {
        public enum Error {
            None,
            Timeout,
            Canceled,
            Faulted
        }

        /// <summary>
        /// Check if RemoteConfig has corresponding value to a key.
        /// 
        /// This method return false not only when the key is not registered to the remote config
        /// but also in the following cases: 
        /// 
        /// 1) the remote config is disabled (Android, iOS)
        /// 2) RemoteConfig has not been initialized
        /// 3) Android remote config isn't ready (already called getValue())
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key) {
            // Always logs a warning and returns false, so every getter below returns its default.
            Debug.LogWarningFormat("FirebaseRemoteConfig does not contains key: {0}", key);
            return false;
        }

        /// <summary>
        /// Get boolean value associated with the key.
        /// 
        /// In the cases below where the method fails to get corresponding value, it returns the default value:
        /// 
        /// 1) RemoteConfig has no values associated with the key
        /// 2) RemoteConfig has uninitialized (android)
        /// 3) the remote config is disabled
        /// 
        /// </summary>
        public bool GetBool(string key, bool defaultValue) {
            if (!this.ContainsKey(key)) {
                return defaultValue;
            }

            return true;
        }

        /// <summary>
        /// Get int value associated with the key.
        /// 
        /// In the cases below where the method fails to get corresponding value, it returns the default value:
        /// 
        /// 1) RemoteConfig has no values associated with the key
        /// 2) RemoteConfig has uninitialized (android)
        /// 3) the remote config is disabled
        /// 
        /// </summary>
        public int GetInt(string key, int defaultValue) {
            if (!this.ContainsKey(key)) {
                return defaultValue;
            }

            return 0;
        }

        /// <summary>
        /// Get long value associated with the key.
        /// 
        /// In the cases below where the method fails to get corresponding value, it returns the default value:
        /// 
        /// 1) RemoteConfig has no values associated with the key
        /// 2) RemoteConfig has uninitialized (android)
        /// 3) the remote config is disabled
        /// 
        /// </summary>
        public long GetLong(string key, long defaultValue) {
            if (!this.ContainsKey(key)) {
                return defaultValue;
            }

            return 0;
        }

        /// <summary>
        /// Get float value associated with the key.
        /// 
        /// In the cases below where the method fails to get corresponding value, it returns the default value:
        /// 
        /// 1) RemoteConfig has no values associated with the key
        /// 2) RemoteConfig has uninitialized (android)
        /// 3) the remote config is disabled
        /// 
        /// </summary>
        public float GetFloat(string key, float defaultValue) {
            if (!this.ContainsKey(key)) {
                return defaultValue;
            }

            return 0f;
        }

        /// <summary>
        /// Get double value associated with the key.
        /// 
        /// In the cases below where the method fails to get corresponding value, it returns the default value:
        /// 
        /// 1) RemoteConfig has no values associated with the key
        /// 2) RemoteConfig has uninitialized (android)
        /// 3) the remote config is disabled
        /// 
        /// </summary>
        public double GetDouble(string key, double defaultValue) {
            if (!this.ContainsKey(key)) {
                return defaultValue;
            }

            return 0;
        }

        /// <summary>
        /// Get string value associated with the key.
        /// 
        /// In the cases below where the method fails to get corresponding value, it returns the default value:
        /// 
        /// 1) RemoteConfig has no values associated with the key
        /// 2) RemoteConfig has uninitialized (android)
        /// 3) the remote config is disabled
        /// 
        /// </summary>
        public string GetString(string key, string defaultValue) {
            if (!this.ContainsKey(key)) {
                return defaultValue;
            }

            return "";
        }

        /// <summary>
        /// Reads the config value as a path under Resources; an empty or null path, or a failed
        /// load, gives defaultValue.
        /// </summary>
        public T GetResource<T>(string key, T defaultValue = null) where T : UnityEngine.Object {
            var resourcesPath = this.GetString(key, null);
            if (string.IsNullOrEmpty(resourcesPath)) {
                return defaultValue;
            }

            var resource = Resources.Load<T>(resourcesPath);
            if (resource == null) {
                return defaultValue;
            }

            return resource;
        }

        public T GetJson<T>(string key, T defaultValue = null) where T : RemoteConfigJson {
            var json = this.GetString(key, null);
            if (string.IsNullOrEmpty(json)) {
                return defaultValue;
            }

            // The json text and key are kept on the result so callers can see its source.
            var obj = JsonUtility.FromJson<T>(json);
            if (obj == null) {
                return defaultValue;
            }

            obj.Json = json;
            obj.ConfigKey = key;
            return obj;
        }
    }
}
