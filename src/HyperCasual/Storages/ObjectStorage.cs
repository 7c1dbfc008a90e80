/*
 * Saves objects as JsonUtility JSON text files named by key, inside a directory under a base data
 * path; by default that path is the Unity persistent data path. EncryptData, which the constructor
 * turns on, makes the text pass through enc on the way out and back in. A file must therefore be
 * read with the same setting it was written with. Objects can be loaded as new instances or
 * overwritten in place, and the typed overloads use the type's full name as the key. The directory
 * is created lazily the first time a path is built.
 */
using System;
using System.IO;
using UnityEngine;

namespace HyperCasual.Storages
{
    public class ObjectStorage
    {
        private Enc enc;
        private static ObjectStorage defaultInstance;
        
        private const string DefaultDirName = "ObjectStorage";
        
        private string dir;
        private DataPath dataPath;

        private bool isInitDir = false;

        /// <summary>
        /// A null dataPath falls back to UnityPersistentDataPath.Instance.
        /// </summary>
        public ObjectStorage(string dir, DataPath dataPath = null)
        {
            this.dir = dir;
            this.dataPath = dataPath;
            if (this.dataPath == null)
            {
                this.dataPath = UnityPersistentDataPath.Instance;
            }

            EncryptData = true;
            
            enc = new Enc("ENCRYPTION_KEY_PLACEHOLDER", dir);
        }

        public static ObjectStorage Default
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new ObjectStorage(DefaultDirName, UnityPersistentDataPath.Instance);
                }

                return defaultInstance;
            }
        }

        public bool EncryptData { get; set; }

        /// <summary>
        /// Reading Dir makes sure the directory exists, so each path from GetPath points into an
        /// existing directory.
        /// </summary>
        private string Dir
        {
            get
            {
                if (!isInitDir)
                {
                    InitDir();
                }

                return dir;
            }
        }

        public string DataPath
        {
            get { return dataPath.Path; }
        }

        /// <summary>
        /// Uses the dir field rather than Dir, so this method is not re-entered. A second call
        /// returns at once.
        /// </summary>
        public void InitDir()
        {
            if (isInitDir)
            {
                return;
            }
            
            var directory = Path.Combine(DataPath, dir);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            isInitDir = true;
        }
        
        /// <summary>
        /// For example, with base path P, dir "ObjectStorage" and key "DefaultKVS", the file is
        /// P/ObjectStorage/DefaultKVS, with no extension.
        /// </summary>
        public string GetPath(string key)
        {
            return Path.Combine(Path.Combine(DataPath, Dir), key);
        }

        /// <summary>
        /// The key is typeof(T).FullName, the static type, which can differ from the runtime type
        /// that StorageableObject uses.
        /// </summary>
        public void Save<T>(T obj)
        {
            var key = typeof(T).FullName;
            Save(key, obj);
        }

        public void Save(string key, object obj)
        {
            var str = JsonUtility.ToJson(obj);
            if (EncryptData)
            {
                str = enc.EncryptString(str);
            }

            // WriteAllText replaces any earlier file for this key in full.
            File.WriteAllText(GetPath(key), str);
        }
        
        /// <summary>
        /// Load a storeable object.
        /// </summary>
        /// <param name="key">A key whose component is same type with the name of `T`.</param>
        /// <typeparam name="T">A type passed to `JsonUtility.FromJson<T>` and inferred as return type of the method.</typeparam>
        /// <returns>A stored object if exists on persisted storage. Or, `Default(T)`.</returns>
        public T Load<T>(string key)
        {
            var path = GetPath(key);
            
            // A missing file, a failed read or decrypt, and bad JSON all return default(T). Only
            // the failure path logs a warning; a missing file is logged only at Info level.
            if (File.Exists(path))
            {
                try
                {
                    var json = File.ReadAllText(path);
                    if (EncryptData)
                    {
                        json = enc.DecryptString(json);
                    }

                    return JsonUtility.FromJson<T>(json);
                }
                catch (Exception e)
                {
                    Debug.LogWarningFormat("Fail to parse json for key:{0}", key);
                    Debug.LogWarning(e);
                    return default(T);
                }
            }
            else
            {
                if (StorageLogLevel.LogLevel == LogLevel.Info)
                {
                    Debug.LogFormat("Key:{0} not found", key);
                }
            }

            return default(T);
        }
        
        /// <summary>
        /// Overloaded this.Load.
        /// </summary>
        public T Load<T>()
        {
            return Load<T>(typeof(T).FullName);
        }

        /// <summary>
        /// Unlike Load, this fills an existing object in place and leaves fields that are absent
        /// from the JSON unchanged. It returns true only when a file was read and parsed.
        /// </summary>
        public bool Overwrite(string key, object obj)
        {
            var path = GetPath(key);
            
            if (File.Exists(path))
            {
                try
                {
                    var json = File.ReadAllText(path);
                    if (EncryptData)
                    {
                        json = enc.DecryptString(json);
                    }
                    
                    JsonUtility.FromJsonOverwrite(json, obj);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.LogWarningFormat("Fail to parse json for key:{0}", key);
                    Debug.LogWarning(e);
                    return false;
                }
            }
            else
            {
                if (StorageLogLevel.LogLevel == LogLevel.Info)
                {
                    Debug.LogFormat("Key:{0} not found", key);
                }
            }

            return false;
        }

        public bool Overwrite<T>(T obj)
        {
            return Overwrite(typeof(T).FullName, obj);
        }
        
        /// <summary>
        /// Deletes only this key's file and returns false when there was none.
        /// </summary>
        public bool Remove(string key)
        {
            var path = GetPath(key);
            if (File.Exists(path))
            {
                File.Delete(path);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Remove<T>()
        {
            return Remove(typeof(T).FullName);
        }

        /// <summary>
        /// Deletes the directory with all its files, then recreates it empty, so later saves still
        /// find it.
        /// </summary>
        public bool RemoveAll()
        {
            var directory = Path.Combine(DataPath, Dir);
            if (Directory.Exists(directory))
            {
                Debug.Log("Remove all object in " + directory);
                
                Directory.Delete(directory, true);
                Directory.CreateDirectory(directory);

                return true;
            }
            else
            {
                return false;
            }
        }

        
    }
}
