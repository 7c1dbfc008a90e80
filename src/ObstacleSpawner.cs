/*
 * Spawns pooled obstacles for a floor lane. Activate starts a loop that waits 0.3 to 2 s and then
 * spawns at this transform at intervals from a callback (1.1 to 2.2 s by default), and it can also
 * scatter a few obstacles ahead. Each obstacle gets the owner floor, a 33-unit travel limit and
 * the speed rate. OnCrash ends spawning until Activate is called again.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    private BaseFloor owner = default;
    private float speedRate = 1;
    private Coroutine obstacleCor;
    private float laneLength = 10;
    private int currentLevel;
    private bool isCrash;

    private void Awake() {
        // The level is read once in Awake, so the type mix follows the level at the time the
        // spawner was created.
        currentLevel = LevelManager.Instance.ShownCurrentLevel;
    }
    public void Activate(BaseFloor owner, float speedRate, bool putFirstObstacle = true)
    {
        this.owner = owner;
        this.speedRate = speedRate;
        isCrash = false;
        obstacleCor = StartCoroutine(SpawnObstacle(() =>
        {
            return Random.Range(1.1f, 2.2f);
        }));
        if (putFirstObstacle) StartCoroutine(PutFirstObstacle());
    }
    public void Activate(BaseFloor owner, float speedRate, System.Func<float> interval, bool putFirstObstacle = true)
    {
        this.owner = owner;
        this.speedRate = speedRate;
        isCrash = false;
        obstacleCor = StartCoroutine(SpawnObstacle(interval));
        if (putFirstObstacle) StartCoroutine(PutFirstObstacle());
    }

    public void Deactivate()
    {
        // Stops only the spawning loop; a pending PutFirstObstacle keeps running.
        if (obstacleCor != null) StopCoroutine(obstacleCor);
    }

    private IEnumerator SpawnObstacle(System.Func<float> interval)
    {
        yield return new WaitForSeconds(Random.Range(0.3f, 2f));
        while (isCrash == false)
        {
            Spawn(transform.position);
            yield return new WaitForSeconds(interval());
        }
    }

    private IEnumerator PutFirstObstacle()
    {
        for (int i = 0; i < 3; i++) yield return null;
        // Random.Range with ints excludes the maximum, so this places 1 to 3 obstacles, each 8 to
        // 20 units past the last; e.g. 3 obstacles can reach 60 units ahead.
        int max = Random.Range(1, 4);
        var spawnPos = transform.position;
        for (int i = 0; i < max; i++)
        {
            spawnPos += transform.forward * Random.Range(8f, 20f);
            Spawn(spawnPos);
            yield return null;
        }
    }

    private void Spawn(Vector3 spawnPos)
    {
        float value = Random.value;
        // Below level 30: 30% taxi, 45% car, 25% bus. From level 30: 25% taxi, 40% car, 35% bus.
        if (currentLevel < 30)
        {
            if (value < 0.3f) Spawn(SpawnerType.Taxi, spawnPos);
            else if (value < 0.75f) Spawn(SpawnerType.Car, spawnPos);
            else Spawn(SpawnerType.Bus, spawnPos);
        }
        else
        {
            if (value < 0.25f) Spawn(SpawnerType.Taxi, spawnPos);
            else if (value < 0.65f) Spawn(SpawnerType.Car, spawnPos);
            else Spawn(SpawnerType.Bus, spawnPos);
        }
    }

    private void Spawn(SpawnerType type, Vector3 spawnPos)
    {
        Obstacle spawnedObstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
        spawnedObstacle.MoveWorldPos(spawnPos);
        spawnedObstacle.transform.forward = transform.forward;
        // Forward is set before Init because Init tilts the obstacle relative to its current
        // facing.
        spawnedObstacle.Init(owner, laneLength * 3.3f, speedRate);
    }

    public void OnCrash()
    {
        if (isCrash) return;
        isCrash = true;
        if (obstacleCor != null) StopCoroutine(obstacleCor);
    }
}
