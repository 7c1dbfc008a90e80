/*
 * Writes values into a KeyValueStore only when a checker agrees to replace what is already stored.
 * This lets a value such as a best score be offered on every play and kept only when it improves.
 * Each call picks its checker in order: an explicit one, then one registered for the key, then a
 * default for the value's type. With no checker found, Set throws. A key not yet stored is always
 * written, and each accepted write is saved at once. Get, Remove and RemoveAll pass straight
 * through to the wrapped store.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace HyperCasual.Storages
{
    public class AutoOverwriteValueStore
    {
        private KeyValueStore keyValueStore;
        /// <summary>
        /// Keyed by store key. The values are boxed OverwriteChecker&lt;T&gt; instances whose T can
        /// differ per key, and Set recovers them with a cast.
        /// </summary>
        private Dictionary<string, object> overwriteCheckers = new Dictionary<string, object>();
        private Dictionary<Type, object> defaultChckers = new Dictionary<Type, object>();
        
        private static AutoOverwriteValueStore defaultInstance;
        /// <summary>
        /// Lazily wraps the store for "DefaultKVS". The repository caches stores by key, so this
        /// shares its data with KeyValueStore.Get().
        /// </summary>
        public static AutoOverwriteValueStore Default
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new AutoOverwriteValueStore(KeyValueStore.Get("DefaultKVS"));
                }

                return defaultInstance;
            }
        }

        public AutoOverwriteValueStore(KeyValueStore kvs)
        {
            this.keyValueStore = kvs;
            
            // The defaults keep larger numbers and any changed string. Types with no default here,
            // such as bool, need a registered or explicit checker.
            SetDefaultChecker(OverwriteCheckers.IntGreater);
            SetDefaultChecker(OverwriteCheckers.LongGreater);
            SetDefaultChecker(OverwriteCheckers.FloatGreater);
            SetDefaultChecker(OverwriteCheckers.DoubleGreater);
            SetDefaultChecker(OverwriteCheckers.StringNotSame);
        }
        
        public void SetDefaultChecker<T>(OverwriteChecker<T> checker)
        {
            defaultChckers[typeof(T)] = checker;
        }
        
        public void RegisterChecker<T>(string key , OverwriteChecker<T> checker)
        {
            overwriteCheckers[key] = checker;
        }

        
        public T Get<T>(string key)
        {
            return keyValueStore.Get<T>(key);
        }
        
        public bool Set<T>(string key, T v)
        {
            OverwriteChecker<T> checker;
            if (overwriteCheckers.ContainsKey(key))
            {
                // The as cast gives null when the checker was registered for another value type,
                // and the next Set then throws.
                checker = overwriteCheckers[key] as OverwriteChecker<T>;
            }
            else
            {
                checker = GetDefaultChecker<T>();
            }
            
            return Set(key, v, checker);
        }

        public bool Set<T>(string key, T v, OverwriteChecker<T> checker)
        {
            if (checker == null)
            {
                throw new Exception("OverwriterChcker's type and passed value type aren't match'");
            }
            
            if (!keyValueStore.HasKey(key))
            {
                if (StorageLogLevel.LogLevel == LogLevel.Info)
                {
                    Debug.LogFormat("Save value for {0} to {1}", key, v);
                }
                
                // A key that is not stored yet is written without asking the checker.
                keyValueStore.Set(key, v);
                // When Set has already auto-saved, the dirty flag is clear and this Save does
                // nothing; when AutoSave is off, this is the call that writes the file.
                keyValueStore.Save();
                return true;
            }
            else
            {
                T onStorage = keyValueStore.Get<T>(key);
                // The stored value goes first and the new value second. With IntGreater, stored
                // 100 and passed 80 returns false and nothing is written; passed 120 writes and
                // returns true.
                if (checker.NeedOverwrite(onStorage, v))
                {
                    if (StorageLogLevel.LogLevel == LogLevel.Info)
                    {
                        Debug.LogFormat("Update value for {0} to {1}", key, v);
                    }
                    
                    keyValueStore.Set(key, v);
                    keyValueStore.Save();
                    return true;
                }
            }

            return false;
        }

        public bool Remove(string key)
        {
            return keyValueStore.Remove(key);
        }

        private OverwriteChecker<T> GetDefaultChecker<T>()
        {
            if (defaultChckers.ContainsKey(typeof(T)))
            {
                return (OverwriteChecker<T>) defaultChckers[typeof(T)];
            }
        
            return null;
        }

        public void RemoveAll()
        {
            keyValueStore.RemoveAll();
        }
    }
}
