/*
 * Hands out one KeyValueStore per key. The first request creates the store and loads it from
 * ObjectStorage, and later requests return the same cached instance. Every caller that uses a
 * given key therefore shares that store's state and dirty flag.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace HyperCasual.Storages
{
    public class KeyValueStoreRepository : IKeyValueStoreRepository
    {
        private ObjectStorage objectStorage;
        
        private Dictionary<string, KeyValueStore> keyValueStores;
        
        public KeyValueStoreRepository(ObjectStorage objectStorage)
        {
            this.objectStorage = objectStorage;
        }

        public KeyValueStore Get(string key)
        {
            if (keyValueStores == null)
            {
                keyValueStores = new Dictionary<string, KeyValueStore>();
            }

            if (keyValueStores.ContainsKey(key))
            {
                return keyValueStores[key];
            }

            var kvs = new KeyValueStore(key, objectStorage);
            kvs.Load();
            keyValueStores[key] = kvs;

            return kvs;
        }
    }
}
