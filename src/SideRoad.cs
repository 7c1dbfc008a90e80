using System;
using System.Collections;
using Dralavel;
using UnityEngine;

/// <summary>
/// A road beside a floor: taxis, cars, buses and trucks cross it in both lanes, one every
/// spawnInterval() seconds.
/// </summary>
public class SideRoad : BaseSide {
    protected BaseFloor myFloor;
    private Func<float> spawnInterval;
    private float speedRate = 1f;
    private Coroutine spawnCor;

    public virtual void Activate(BaseFloor floor, Func<float> spawnInterval) {
        myFloor = floor;
        this.spawnInterval = spawnInterval;
        speedRate = 1f;
        Activate();

        if (spawnCor != null) StopCoroutine(spawnCor);
        spawnCor = StartCoroutine(SpawnObstacle());
    }

    protected override void OnDeactivate() {
        if (spawnCor != null) StopCoroutine(spawnCor);
        base.OnDeactivate();
    }

    /// <summary>
    /// Applies to the vehicles spawned from now on.
    /// </summary>
    public void UpdateSpeedRate(float rate) {
        speedRate = rate;
    }

    public void UpdateSpawnInterval(Func<float> interval) {
        spawnInterval = interval;
    }

    private IEnumerator SpawnObstacle() {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 2f));
        while (true) {
            // A coin flip picks the lane, and so the direction, of each vehicle.
            bool isRight = UnityEngine.Random.value < 0.5f;
            PutObstacle(GetMaxPos(isRight), isRight);
            yield return new WaitForSeconds(spawnInterval());
        }
    }

    private void PutObstacle(Vector3 spawnPos, bool isRight) {
        // Taxi 25%, car 40%, bus 20%, truck 15%.
        float rate = UnityEngine.Random.value;
        if (rate < 0.25f) SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight);
        else if (rate < 0.65f) SpawnObstacle(SpawnerType.Car, spawnPos, isRight);
        else if (rate < 0.85f) SpawnObstacle(SpawnerType.Bus, spawnPos, isRight);
        else SpawnObstacle(SpawnerType.Truck, spawnPos, isRight);
    }

    /// <summary>
    /// The right lane starts at the +x end, a quarter width back, and drives toward -x; the left
    /// lane mirrors it. Each vehicle travels one road length.
    /// </summary>
    private void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane) {
        var obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        Vector3 rotation = Vector3.up * 90f;
        if (isRightLane) rotation *= -1f;
        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rotation);
        obstacle.Init(myFloor, myFloor.RoadLength, speedRate);
        if (myFloor.MyFloorInfo.myGimmick != null) {
            myFloor.MyFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
        }
    }

    private Vector3 GetMaxPos(bool isRight) {
        Vector3 pos = MyWorldPos + Vector3.up * 0.02f;
        if (isRight) {
            pos += Vector3.right * myFloor.RoadLength * 0.5f;
            pos += Quaternion.Euler(myFloor.SlopeAngle, 0f, 0f) * Vector3.back * myFloor.RoadWidth * 0.25f;
        }
        else {
            pos += Vector3.left * myFloor.RoadLength * 0.5f;
            pos += Quaternion.Euler(myFloor.SlopeAngle, 0f, 0f) * Vector3.forward * myFloor.RoadWidth * 0.25f;
        }
        return pos;
    }
}
