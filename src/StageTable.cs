/*
 * Asset for one stage type, holding its enemy table and an ordered list of level entries that pair
 * an id with a level table. GetLevelTable maps an ever-growing level count onto the list by
 * wrapping. GetTargetLevelTable instead finds an entry by its id.
 */
using System.Collections.Generic;
using UnityEngine;
using OneLine;
using System.Linq;

[CreateAssetMenu(menuName = "traffic-run/Create StageTable", fileName = "StageTable")]
public class StageTable : ScriptableObject
{
    // ==================== Types ====================

    [System.Serializable]
    public class StageInfo
    {
        public int id;
        public LevelTable levelTable;
    }

    // ==================== Fields ====================

    [SerializeField]
    public StageType stageType;
    [SerializeField]
    public EnemyTable enemyTable;
    [SerializeField, OneLine.OneLine]
    public List<StageInfo> levelList;
    public int MaxLevel { get { return levelList.Count; } }

    // ==================== Public Methods ====================

    public LevelTable GetLevelTable(int currentLevel)
    {
        var max = MaxLevel - 1;
        // Wraps over Count-1 slots and shifts by one, so results cycle through indices 1 to
        // Count-1 and entry 0 is never returned here. With 5 entries, max is 4 and level 6 gives 6
        // % 4 = 2, which is index 3.
        var normalizeLevel = currentLevel % max;
        return levelList[normalizeLevel + 1].levelTable;
    }

    public LevelTable GetTargetLevelTable(int levelNumber)
    {
        // Matches on the id field rather than the list position, and returns null if no entry has
        // that id.
        var targetStage = levelList.FirstOrDefault(n => n.id == levelNumber);
        return targetStage != null ? targetStage.levelTable : null;
    }
}
