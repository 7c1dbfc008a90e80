/*
 * Chooses a level layout for the current level and hands it to the required StageCreater, which
 * then builds floors one at a time. UpdateUseStageTable picks table A for type 0 and table B
 * otherwise. UpdateUseTutorial decides whether level 0 uses the tutorial table. Levels with no
 * authored table get a random layout whose floor count and Building/Signal/Train/Road weights
 * depend on the level. UpdateCurrentProgress turns a floor id into ProgressRate and forwards it to
 * LevelManager.
 */
using UnityEngine;
using Dralavel;
using HyperCasual.StageSystem;

// ステージを自動生成するクラス
[RequireComponent(typeof(StageCreater))]
public class ThisStageManager : StageManager {
    [SerializeField]
    private StageTable stageTableA;
    [SerializeField]
    private StageTable stageTableB;
    [SerializeField]
    private LevelTable tutorialStageTable;
    private StageCreater stageCreater;
    private LevelTable currentTable;
    private StageTable currentStageTable;

    // 現在ステージ番号
    private int stageType;
    // チュートリアルを使用するかどうか
    private bool useTutorial;
    public float ProgressRate { get; private set; }

    public EnemyTable CurrentEnemyTable => currentStageTable.enemyTable;
    public bool IsUseTutorial => useTutorial;

    // チュートリアルを使用するかどうかを更新する
    public void UpdateUseTutorial(bool use) {
        useTutorial = use;
    }

    // どのステージ番号を使用するのかを更新する
    public void UpdateUseStageTable(int _stageType) {
        stageType = _stageType;

        // ステージ番号に応じて切り替える
        if (stageType == 0) {
            // Only 0 selects table A; every other value, including negatives, selects table B.
            currentStageTable = stageTableA;
        }
        else {
            currentStageTable = stageTableB;
        }
    }

    protected override void Awake() {
        base.Awake();

        stageCreater = GetComponent<StageCreater>();

        // 未設定ならば、安全のためにStageTableAを設定する
        if (currentStageTable == null) {
            currentStageTable = stageTableA;
            stageType = 0;
        }
    }

    // 指定のレベルステージテーブルを取得する
    private LevelTable GetLevelStage(int levelNumber) {
        // Clamps the level into the table's index range; with MaxLevel 50, level 70 reads index 49
        // and -3 reads index 0.
        levelNumber = Mathf.Clamp(levelNumber, 0, currentStageTable.MaxLevel - 1);

        return currentStageTable.levelList[levelNumber].levelTable;
    }

    // ステージの生成処理を実行する
    public override void CreateStage() {
        // ハードコードしているけど、レベル番号はここで取得しないといけないから、仕方ない
        int levelNumber = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;

        // Levels above 126 for table A, or above 102 for table B, use GetLevelTable; lower levels
        // use the tutorial table at level 0 when enabled, and the targeted table otherwise.
        int thresholdMaxStage = stageType == 0 ? 126 : 102;
        if (thresholdMaxStage < levelNumber) {
            currentTable = currentStageTable.GetLevelTable(levelNumber);
        }
        else if (levelNumber == 0 && useTutorial) {
            currentTable = tutorialStageTable;
        }
        else {
            currentTable = currentStageTable.GetTargetLevelTable(levelNumber);

            // 本来はAdvancedStageTableが存在するんやけど、
            // 配置し忘れて、undefinedが連続したから、もしもnullだったときは仕方ないので動的生成を行う
            if (currentTable == null) {
                currentTable = CreateInfiniteStage(levelNumber);
            }
        }

        stageCreater.CreateStage(currentTable);
    }

    private LevelTable CreateInfiniteStage(int currentLevel) {
        // Floor count depends on the level: 30 up to level 60, 20 for levels 61 to 80, and 25
        // above 80.
        int infCount = 30;

        if(60 < currentLevel) {
            infCount = 20;
        }
        if (80 < currentLevel) {
            infCount = 25;
        }

        LevelTable lv = new LevelTable();
        lv.floorList = new();
        for (int i = 0; i < infCount; i++) {
            int index;
            if (80 < currentLevel) {
                // The weight order is Building, Signal, Train, Road. With 16,10,7,15 (total 48),
                // Building gets 33% and Road 31%.
                index = GetRandomIndexWithWeight(16, 10, 7, 15);
            }
            else if(60 < currentLevel) {
                // Total 35: Building, Signal and Road about 29% each, Train about 14%.
                index = GetRandomIndexWithWeight(10, 10, 5, 10);
            }
            else {
                // Total 50: Road 40%, Building 26%, Signal 20%, Train 14%.
                index = GetRandomIndexWithWeight(13, 10, 7, 20);
            }

            switch (index) {
                case 0:
                    lv.floorList.Add(new(LineType.Building));
                    break;
                case 1:
                    lv.floorList.Add(new(LineType.Signal));
                    break;
                case 2:
                    lv.floorList.Add(new(LineType.Train));
                    break;
                default:
                    lv.floorList.Add(new(LineType.Road));
                    break;
            }
        }

        return lv;
    }

    private int GetRandomIndexWithWeight(params int[] weightArray) {
        int totalWeight = 0;
        for (int i = 0; i < weightArray.Length; i++) {
            totalWeight += weightArray[i];
        }

        // Random.Range with ints excludes the upper bound, so this draws from 1 to totalWeight
        // inclusive.
        int randomValue = Random.Range(1, totalWeight + 1);

        int selectedIndex = -1;
        for (int i = 0; i < weightArray.Length; i++) {
            // Subtracts each weight until the draw fits; with weights 13,10,7,20 and a draw of 25,
            // it passes 13 leaving 12, passes 10 leaving 2, and 7 >= 2 selects index 2 (Train).
            if (weightArray[i] >= randomValue) {
                selectedIndex = i;
                break;
            }
            randomValue -= weightArray[i];
        }

        return selectedIndex;
    }

    // 次のフロアを生成する
    public override void CreateNextFloor() {
        // Stops once StageCreater reports that every floor of the current table has been built.
        if (stageCreater.IsCreatedAllFloor) {
            return;
        }

        stageCreater.CreateNextFloor();
    }

    public override void UpdateCurrentProgress(int floorId) {
        int maxFloor = currentTable.MaxFloorCount;
        // The +1 makes floor ids count from one; with 20 floors, id 4 gives 5/20 = 0.25, and id 19
        // or higher gives 1.
        int clampingFloorId = Mathf.Clamp(floorId, 0, maxFloor) + 1;

        ProgressRate = Mathf.Clamp01((float)clampingFloorId / maxFloor);

        // 進捗をレベルマネージャーに流す
        SingletonMonoBehaviour<LevelManager>.Instance.UpdateProgress(ProgressRate);
    }
}
