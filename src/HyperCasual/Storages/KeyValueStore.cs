/*
 * Holds string values by key in memory and saves the whole set as one object through
 * ObjectStorage, under the store's own key. Typed setters turn primitives and strings into text
 * with ToString and other values into JSON. Getters parse the text back and fall back to a default
 * or default(T) when the key is missing or parsing fails. Just before writing, the dictionary is
 * flattened into parallel keys and values lists, and it is rebuilt from them after reading. A
 * dirty flag makes Save write only after a change, and AutoSave makes each Set or Remove save at
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Storages
{
    [Serializable]
    public class KeyValueStore : ISerializationCallbackReceiver
    {
        private static KeyValueStoreRepository repository;
        
        [SerializeField]
        private List<string> keys;
        
        [SerializeField]
        private List<string> values;
        
        /// <summary>
        /// Holds the live data. The two serialized lists only mirror it while serialization runs.
        /// </summary>
        private Dictionary<string, string> keyValues = new Dictionary<string, string>();
        
        /// <summary>
        /// Set and Remove set this flag; Save, Load and RemoveAll clear it.
        /// </summary>
        private bool isDirty;
        
        private string key;
        private ObjectStorage storage;

        private KeyValueStore()
        {
           
        }

        /// <summary>
        /// Stores come from the repository. AutoSave starts on, so each change goes to disk at once
        /// unless it is turned off.
        /// </summary>
        protected internal KeyValueStore(string key, ObjectStorage storage)
        {
            this.key = key;
            this.storage = storage;

            AutoSave = true;
        }
        
        public static KeyValueStore Get(string key = "DefaultKVS")
        {
            return Repo.Get(key);
        }

        /// <summary>
        /// Built lazily on ObjectStorage.Default, so every store from Get shares that storage
        /// directory.
        /// </summary>
        public static IKeyValueStoreRepository Repo
        {
            get
            {
                if (repository == null)
                {
                    repository = new KeyValueStoreRepository(ObjectStorage.Default);
                }

                return repository;
            }
        }

        public bool AutoSave { get; set; }

        #region callback
        /// <summary>
        /// Rebuilds the dictionary index by index from the two lists, so they must be the same
        /// length. Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void OnAfterDeserialize()
        {
            keyValues.Clear();
            for (var i = 0; i < keys.Count; i++)
            {
                keyValues.Add(keys[i], values[i]);
            }
        }

        public void OnBeforeSerialize()
        {
            // Fresh lists are made each time, so entries removed from the dictionary do not linger
            // in the serialized form.
            keys = new List<string>();
            values = new List<string>();

            foreach (KeyValuePair<string, string> kv in keyValues)
            {
                keys.Add(kv.Key);
                values.Add(kv.Value);
            }
        }
        #endregion
        
        #region setter
        public void Set<T>(string key, T value)
        {
            var type = typeof(T);
            
            if (type.IsPrimitive || type == typeof(string))
            {
                // For example, Set<int>("lv", 3) stores "3" and Set<bool> with true stores "True";
                // both read back through the matching Parse in Get. A string is stored as it is.
                keyValues[key] = value.ToString();
            }
            else
            {
                // Other types are stored as JsonUtility JSON, and Get reads them back with
                // FromJson.
                keyValues[key] = JsonUtility.ToJson(value);
            }

            isDirty = true;
            if (AutoSave)
            {
                Save();
            }
        }

        /// <summary>
        /// A missing key and text that will not parse both give defaultValue. For example, stored
        /// "abc" returns 0 with the default argument.
        /// </summary>
        public int GetInt(string key, int defaultValue = 0)
        {
            string s = null;
            if (!keyValues.TryGetValue(key, out s))
            {
                return defaultValue;
            }

            int v = 0;
            if (Int32.TryParse(s, out v))
            {
                return v;
            }
            
            return defaultValue;
        }

        public string GetString(string key, string defaultValue = null)
        {
            string s = null;
            if (keyValues.TryGetValue(key, out s))
            {
                return s;
            }

            return defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            string s = null;
            if (!keyValues.TryGetValue(key, out s))
            {
                return defaultValue;
            }

            float v = 0;
            if (float.TryParse(s, out v))
            {
                return v;
            }

            return defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            string s = null;
            if (!keyValues.TryGetValue(key, out s))
            {
                return defaultValue;
            }

            bool v = false;
            if (bool.TryParse(s, out v))
            {
                return v;
            }

            return defaultValue;
        }
        
        /// <summary>
        /// A missing key gives default(T) with no log. Parse failures and unsupported primitive
        /// types, such as short or char, log an error and also give default(T). As a result, a
        /// stored 0 and a failure look the same to the caller.
        /// </summary>
        public T Get<T>(string key)
        {
            var type = typeof(T);
            if (keyValues.ContainsKey(key))
            {
                if (type.IsPrimitive)
                {
                    try
                    {
                        if (type == typeof(Int32))
                        {
                            return (T) (object) Int32.Parse(keyValues[key]);
                        }

                        if (type == typeof(Int64))
                        {
                            return (T) (object) Int64.Parse(keyValues[key]);
                        }

                        if (type == typeof(float))
                        {
                            return (T) (object) float.Parse(keyValues[key]);
                        }

                        if (type == typeof(double))
                        {
                            return (T) (object) double.Parse(keyValues[key]);
                        }
                        
                        if (type == typeof(bool))
                        {
                            return (T) (object) bool.Parse(keyValues[key]);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("Unsupported primitive type:" + type);
                            return default(T);
                        }
                    }
                    catch (Exception e)
                    {
                       UnityEngine.Debug.LogError(e);
                       return default(T);
                    }
                }
                else if( type == typeof(string))
                {
                    return (T) (object) keyValues[key];
                }
                else
                {
                    try
                    {
                        return JsonUtility.FromJson<T>(keyValues[key]);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError(e);
                        return default(T);
                    }
                }
            }

            return default(T);
        }
        #endregion

        #region io
        /// <summary>
        /// Turns AutoSave off while scope runs, so several Sets lead to a single write at the end,
        /// then turns it back on. When AutoSave was already off, it still saves once after scope.
        /// If scope throws, both the Save and the AutoSave reset are skipped.
        /// </summary>
        public void SetMultiKeysScope(Action scope)
        {
            if (AutoSave)
            {
                AutoSave = false;
                scope();
                Save();
                AutoSave = true;
            }
            else
            {
                scope();
                Save();
            }
        }

        /// <summary>
        /// Enumerates the live dictionary keys, so changing the store during enumeration throws.
        /// </summary>
        public IEnumerator<string> Keys
        {
            get { return keyValues.Keys.GetEnumerator(); }
        }
        
        public bool HasKey(string key)
        {
            return this.keyValues.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            if (this.keyValues.ContainsKey(key))
            {
                this.keyValues.Remove(key);
                isDirty = true;
                if (AutoSave)
                {
                    Save();
                }

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Serializing this object runs OnBeforeSerialize, which fills the lists that actually
        /// reach the file.
        /// </summary>
        public void Save()
        {
            if (isDirty)
            {
                storage.Save(key, this);
                isDirty = false;
            }
        }

        /// <summary>
        /// When a file exists, its contents overwrite the lists and OnAfterDeserialize rebuilds the
        /// dictionary, replacing any unsaved changes. That is why a dirty store is logged first.
        /// The flag is cleared in every case.
        /// </summary>
        public void Load()
        {
            if (isDirty)
            {
                UnityEngine.Debug.LogFormat("KVS:{0} is marked dirty", key);
            }
            
            storage.Overwrite(key, this);
            isDirty = false;
        }

        /// <summary>
        /// Empties memory and deletes the file directly, so nothing is left to save afterwards.
        /// </summary>
        public void RemoveAll()
        {
            UnityEngine.Debug.Log("Remove all keys of KVS:" + key);
            
            keyValues.Clear();
            storage.Remove(key); // without saving
            isDirty = false;
        }
        #endregion
    }
}
