/*
 * Asset that maps each spawner type to a script reference and a prefab.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel{

    /// <summary>
    /// Instances are created from the Dralavel asset menu.
    /// </summary>
    [CreateAssetMenu(menuName = "Dralavel/Create SpawnerTable", fileName = "SpawnerTable")]
    public class SpawnerTable : ScriptableObject{

        [SerializeField]
        [OneLine.OneLine]
        List<SpawnerInfo> infoList;

        public SpawnerInfo GetSpawnerInfo(SpawnerType type){
            // Returns the first entry with the type, so any later duplicates are ignored, or null
            // when none matches.
            return infoList.FirstOrDefault(n => n.type == type);
        }
    }

    [Serializable]
    public class SpawnerInfo{
        [SerializeField]
        public SpawnerType type;
        [SerializeField]
        public UnityEngine.Object spawerScript;
        [SerializeField]
        public GameObject prefab;
    }
}
