using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Puts pooled objects by kind: one Spawner per SpawnerType, made from the SpawnerTable's prefab
    /// the first time that kind is asked for.
    /// </summary>
    public class ObjectPutter : SingletonMonoBehaviour<ObjectPutter>
    {
        [SerializeField]
        private SpawnerTable spawnerTable;

        private Dictionary<SpawnerType, Spawner> spawnerDict = new Dictionary<SpawnerType, Spawner>();

        /// <summary>
        /// A MapObject is activated with its kind, so OnActivate runs and MySpawnerType is set.
        /// </summary>
        public Transform PutObject(SpawnerType type)
        {
            Transform result = GetSpawner(type).Spawn();
            MapObject mapObj = result.GetComponent<MapObject>();
            if (mapObj != null)
            {
                mapObj.Activate(type);
            }
            return result;
        }

        private Spawner GetSpawner(SpawnerType type)
        {
            Spawner spawner;
            if (spawnerDict.TryGetValue(type, out spawner))
            {
                return spawner;
            }

            SpawnerInfo info = spawnerTable.GetSpawnerInfo(type);
            if (info == null)
            {
                throw new System.ArgumentException("SpawnerTable has no prefab for " + type);
            }

            spawner = new GameObject(type.ToString()).AddComponent<Spawner>();
            spawner.transform.SetParent(transform);
            spawner.Init(type, info.prefab);
            spawnerDict[type] = spawner;
            return spawner;
        }
    }
}
