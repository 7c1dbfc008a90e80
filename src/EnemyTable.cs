/*
 * Asset table mapping enemy spawner types to optional lists of color textures. Lookups return the
 * first entry with a matching type, or null when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dralavel;

[CreateAssetMenu(menuName = "traffic-run/Create EnemyTable", fileName = "EnemyTable")]
public class EnemyTable : ScriptableObject
{
    [SerializeField] 
    private List<EnemyInfo> infoList = default;

    public bool HasEnemyInfo(SpawnerType type)
    {
        // Same search as GetEnemyInfo, true when a match exists.
        return infoList.FirstOrDefault(n => n.type == type) != null;
    }

    public EnemyInfo GetEnemyInfo(SpawnerType type)
    {
        return infoList.FirstOrDefault(n => n.type == type);
    }

    [System.Serializable]
    public class EnemyInfo
    {
        [SerializeField]
        public SpawnerType type;

        [SerializeField]
        public List<Texture> colorVariationList;

        /// <summary>
        /// 最大で何色に分岐するか
        /// </summary>
        public int MaxColorVariationCount { get { return colorVariationList.Count; } }

        /// <summary>
        /// 色の分岐が存在しているかどうか
        /// </summary>
        public bool HasColorVariation { get { return (0 < colorVariationList.Count); } }

        /// <summary>
        /// ランダムにテクスチャを取得する
        /// </summary>
        public Texture GetRandomTexture()
        {
            // Int Random.Range excludes the upper bound, so the index lies in 0..Count-1; callers
            // need HasColorVariation to be true first.
            return colorVariationList[Random.Range(0, MaxColorVariationCount)];
        }
    }
}
