/*
 * Spawns traffic on a road floor while it is active. OnActivate starts an endless spawn loop plus
 * a one-off burst of opening cars, and OnDeactivate stops the loop. Both paths go through
 * PutObstacle, which picks a vehicle type by weighted chance. SpawnObstacle then takes the object
 * from the ObjectPutter pool, places it and initializes it. Positions come from GetMaxPos and
 * travel distances from laneLength, so SetRoadLength has to be called first.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

public class LaneRoad : BaseFloor
{
    private int laneLength;
    private bool isRightStraight;

    protected bool isCrash = false;
    private int currentLevel;

    private Coroutine obstacleCor;

    /// <summary>
    /// Both arguments are ignored. The point lies half of laneLength * 3 behind the road's position
    /// along Forward, lifted by 0.02. For example, laneLength 10 puts it 15 units back.
    /// </summary>
    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        return MyWorldPos + Vector3.up * 0.02f - (Forward * laneLength * 3f * 0.5f);
    }

    protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1)
    {
        // Each obstacle faces along the road and receives this road, its travel distance and its
        // speed rate.
        Obstacle obs = Dralavel.SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        obs.MoveWorldPos(spawnPos);
        obs.transform.forward = Forward;
        obs.Init(this, distance, speedRate);
    }

    public void RemoveObstacle(int angle)
    {
        StartCoroutine(ClearObstacle(roadWidth, angle));
    }

    /// <summary>
    /// Defaults to 0, which spawns cars at the road's position with zero travel distance.
    /// </summary>
    public void SetRoadLength(int length) { laneLength = length; }

    protected override void OnActivate()
    {
        base.OnActivate();
        obstacleCor = StartCoroutine(SpawnObstacle());
        StartCoroutine(PutFirstObstacle());
    }

    protected override void OnDeactivate()
    {
        if (obstacleCor != null) { StopCoroutine(obstacleCor); }
        base.OnDeactivate();
    }

    private IEnumerator SpawnObstacle()
    {
        // The first car comes 0.3 to 2 seconds after activation, then one every 1.5 to 4 seconds.
        // isCrash is checked once per loop.
        yield return new WaitForSeconds(Random.Range(0.3f, 2f));
        while (!isCrash)
        {
            Vector3 pos = GetMaxPos(isRightStraight, false);

            PutObstacle(pos, isRightStraight);
            yield return new WaitForSeconds(Random.Range(1.5f, 4f));
        }
    }

    private IEnumerator PutFirstObstacle()
    {
        // Waits three frames after activation before placing the opening cars.
        yield return null;
        yield return null;
        yield return null;

        // The integer Range excludes its max, so 1 to 3 cars are placed. Each one is 8 to 20 units
        // further along Forward than the one before.
        int max = Random.Range(1, 4);
        Vector3 pos = GetMaxPos(isRightStraight, false);
        for (int i = 0; i < max; i++)
        {
            pos += Forward * Random.Range(8f, 20f);
            PutObstacle(pos, isRightStraight);
            yield return null;
        }
    }

    private void PutObstacle(Vector3 spawnPos, bool isRight)
    {
        // Below level 30 the odds are Taxi 30%, Car 45% and Bus 25%. From level 30 on they are
        // Taxi 25%, Car 40% and Bus 35%. Every car travels laneLength * 3.3, for example 33 for
        // length 10, at speed rate 1.
        float rate = Random.value;
        float speedRate = 1f;
        if (currentLevel < 30)
        {
            if (rate < 0.3f) { SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speedRate); }
            else if (rate < 0.75f) { SpawnObstacle(SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speedRate); }
            else { SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speedRate); }
        }
        else
        {
            if (rate < 0.25f) { SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speedRate); }
            else if (rate < 0.65f) { SpawnObstacle(SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speedRate); }
            else { SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speedRate); }
        }

    }
}
