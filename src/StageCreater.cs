using System.Collections.Generic;
using Dralavel;
using UnityEngine;

/// <summary>
/// Lays a level table's floors end to end, a few ahead of the player, and ends the stage with the
/// goal floor. Passed floors far enough behind go back to the pool.
/// </summary>
public class StageCreater : MonoBehaviour {
    [SerializeField]
    private float roadLength = 60f;
    [SerializeField]
    private float roadWidth = 4.8f;
    // 先に作っておくフロアの数
    [SerializeField]
    private int aheadFloorCount = 8;
    // 通過後も残しておくフロアの数
    [SerializeField]
    private int behindFloorCount = 3;

    private LevelTable currentTable;
    private List<BaseFloor> floorList = new List<BaseFloor>();
    private int nextFloorId;
    private int totalFloorId;
    private bool nextBridgeIsStart;

    /// <summary>
    /// The floor the stage starts on, at z = -3 road widths.
    /// </summary>
    public BaseFloor FirstFloor { get; private set; }

    public bool IsCreatedAllFloor { get; private set; }

    public void CreateStage(LevelTable table) {
        // A stage built before (a seamless next level) is released first.
        foreach (var floor in floorList) {
            floor.Deactivate();
        }
        floorList.Clear();

        currentTable = table;
        nextFloorId = 0;
        nextBridgeIsStart = true;
        FirstFloor = null;
        IsCreatedAllFloor = false;

        for (int i = 0; i < aheadFloorCount && !IsCreatedAllFloor; i++) {
            CreateNextFloor();
        }
    }

    /// <summary>
    /// Puts the next floor of the table, or the goal after the last one, and chains it to the
    /// newest floor.
    /// </summary>
    public void CreateNextFloor() {
        if (IsCreatedAllFloor) return;

        LevelTable.Floor info;
        if (nextFloorId < currentTable.MaxFloorCount) {
            info = currentTable.floorList[nextFloorId];
        }
        else {
            info = new LevelTable.Floor(LineType.Goal);
        }
        if (info.lineType == LineType.Goal) {
            IsCreatedAllFloor = true;
        }

        BaseFloor prevFloor = floorList.Count == 0 ? null : floorList[floorList.Count - 1];
        BaseFloor floor = PutFloor(info);
        floor.Init(prevFloor, info, roadLength, roadWidth, nextFloorId, totalFloorId);
        // The next floor must be placed before the link, since some floors read its pose.
        if (prevFloor != null) {
            prevFloor.SetNextFloor(floor);
        }
        if (FirstFloor == null) {
            FirstFloor = floor;
        }
        floorList.Add(floor);
        nextFloorId++;
        totalFloorId++;

        ReleasePassedFloor();
    }

    private BaseFloor PutFloor(LevelTable.Floor info) {
        BaseFloor floor = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(GetSpawnerType(info.lineType)).GetComponent<BaseFloor>();

        // The signal flag is cleared on activation and read when the side is laid in Init.
        if (info.lineType == LineType.Signal) {
            ((AirSpace)floor).PutTrafficSignal();
        }
        // Movable bridges come in pairs: a start bridge, then an end bridge turned to face it.
        var bridge = floor as MovableBridge;
        if (bridge != null) {
            bridge.UpdateState(nextBridgeIsStart);
            nextBridgeIsStart = !nextBridgeIsStart;
        }
        return floor;
    }

    // Once the goal is laid no more floors are created, so the floors passed are released here.
    private void LateUpdate() {
        ReleasePassedFloor();
    }

    /// <summary>
    /// A floor goes back to the pool once behindFloorCount floors after it have been passed.
    /// </summary>
    private void ReleasePassedFloor() {
        while (behindFloorCount < floorList.Count && floorList[behindFloorCount].IsPassed) {
            floorList[0].Deactivate();
            floorList.RemoveAt(0);
        }
    }

    private SpawnerType GetSpawnerType(LineType type) {
        switch (type) {
            case LineType.Building:
            case LineType.Signal:
                return SpawnerType.BuildingSpace;
            case LineType.Train:
                return SpawnerType.TrainRoad;
            case LineType.Road:
                return SpawnerType.Road;
            case LineType.AirSpace:
                return SpawnerType.AirSpace;
            case LineType.Cliff:
                return SpawnerType.Cliff;
            case LineType.River:
                return SpawnerType.River;
            case LineType.Highway:
                return SpawnerType.Highway;
            case LineType.Bridge:
                return SpawnerType.Bridge;
            case LineType.MovableBridge:
                return SpawnerType.MovableBridge;
            case LineType.Roundabout:
                return SpawnerType.Roundabout;
            case LineType.UpRoundabout:
                return SpawnerType.UpRoundabout;
            case LineType.BilliardsRoad:
                return SpawnerType.BilliardsRoad;
            case LineType.BilliardsTrainRoad:
                return SpawnerType.BilliardsTrainRoad;
            case LineType.ThreeLineRoad:
                return SpawnerType.ThreeLineRoad;
            case LineType.HorizontalRoad:
                return SpawnerType.HorizontalRoad;
            case LineType.TutorialStart:
                return SpawnerType.Tutorial_start;
            case LineType.TutorialEnd:
                return SpawnerType.Tutorial_end;
            default:
                return SpawnerType.Goal;
        }
    }
}
