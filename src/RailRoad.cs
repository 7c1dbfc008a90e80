/*
 * A railway road side whose Activate binds a floor, picks the train's side at 50% and starts the
 * crossing alarm. SpawnTrain places a train from the object pool beyond the chosen end, rotates it
 * to face across, and passes it the travel distance. OnCrash stops the alarm only once per
 * activation.
 */
using System;
using Dralavel;
using UnityEngine;
using UnityEngine.Rendering;

public class RailRoad : BaseSide, ITrainRoad {
    BaseFloor       myFloor  = null;
    CrossingAlarm   alarm    = null;
    Train           train    = null;
    Coroutine       cor      = null;
    bool            isRight  = false;
    bool            isCrash  = false;

    protected override void Awake() {
        base.Awake();

        alarm   = GetComponentInChildren<CrossingAlarm>();
    }

    public void Activate(BaseFloor floor) {
        myFloor = floor;
        Activate();

        isRight = UnityEngine.Random.value < 0.5f;
        alarm.Activate();
        isCrash = false;
    }

    protected override void OnDeactivate() {
        alarm.Deactivate();
        base.OnDeactivate();
    }

    public void SpawnTrain() {
        // GetMaxPos without shift is already half a road length out; adding another half puts the
        // spawn one full length from center.
        var spawnPos = GetMaxPos(isRight, false);
        if(isRight) {
            spawnPos.x += myFloor.RoadLength * 0.5f;
        }
        else {
            spawnPos.x -= myFloor.RoadLength * 0.5f;
        }
        // Twice the offset: with RoadLength 10 the spawn is 10 away and distance is 20.
        float distance = Mathf.Abs(spawnPos.x - MyWorldPos.x) * 2.0f;
        SpawnObstacle(SpawnerType.Train, spawnPos, isRight, distance);
    }

    protected virtual void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float distance, float speedRate = 1.0f) {
        var obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        Vector3 rotation = Vector3.up * 90.0f;
        // Right-lane trains turn -90 degrees about y, others +90.
        if(isRightLane) rotation *= -1;
        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rotation);
        obstacle.Init(myFloor, distance, speedRate);
        // Lets the floor's gimmick, when present, adjust each spawned obstacle.
        if(myFloor.MyFloorInfo.myGimmick != null) {
            myFloor.MyFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
        }
    }

    /// <summary>
    /// End point of the road, 0.02 up; with isShift it also moves a quarter road width along the
    /// slope-tilted back or forward axis.
    /// </summary>
    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true) {
        Vector3 maxPos = MyWorldPos + Vector3.up * 0.02f;
        if(isRight) {
            maxPos += Vector3.right * myFloor.RoadLength * 0.5f;
            if(isShift) {
                maxPos += Quaternion.Euler(myFloor.SlopeAngle, 0, 0) * Vector3.back * myFloor.RoadWidth * 0.25f;
            }
        }
        else {
            maxPos += Vector3.left * myFloor.RoadLength * 0.5f;
            if(isShift) {
                maxPos += Quaternion.Euler(myFloor.SlopeAngle, 0, 0) * Vector3.forward * myFloor.RoadWidth * 0.25f;
            }
        }
        return maxPos;
    }

    public override void OnCrash() {
        // Keeps the alarm stop to the first crash until the next Activate clears the flag.
        if(isCrash) return;
        isCrash = true;
        alarm.StopAlart();
    }
}
