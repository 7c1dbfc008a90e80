/*
 * Adds traffic to the base road. Place turns the floor's third free parameter into a speed rate,
 * and a rate of zero or less turns traffic off. OnActivate starts two coroutines. One places a
 * first batch of one to three vehicles a few frames in. The other keeps spawning one vehicle every
 * 1.1–2.2 seconds until isCrash is set. Each spawn picks taxi, car or bus by a random roll, and
 * the split depends on whether the shown level is under 30.
 */
using UnityEngine;
using System.Collections;
using Dralavel;

public class BilliardsCarRoad : BilliardsRoad
{
    /// <summary>
    /// Stays 1 until Place copies freeParam3 in; both OnActivate and PutFirstObstacle skip all
    /// spawning when it is zero or less.
    /// </summary>
    protected float speedRate = 1f;

    private int currentLevel;

    protected Coroutine obstacleCor;

    protected override void Awake()
    {
        base.Awake();
        // Read once in Awake, not on each Place, so a reused road keeps the level from when it was
        // created.
        currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.ShownCurrentLevel;
    }

    protected override void Place( LevelTable.Floor floorInfo )
    {
        base.Place( floorInfo );

        speedRate = floorInfo.freeParam3;
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        if ( speedRate <= 0 )
            return;

        //障害物出現
        obstacleCor = StartCoroutine( SpawnObstacle() );
        // The first batch runs as its own coroutine and is not kept in obstacleCor.
        StartCoroutine( PutFirstObstacle() );
    }

    protected override void OnDeactivate()
    {
        //障害物出現終了
        if ( obstacleCor != null )
            StopCoroutine( obstacleCor );

        base.OnDeactivate();
    }

    protected IEnumerator SpawnObstacle()
    {

        // Float overload, so the first spawn comes 0.3 to 2 seconds after activation; isCrash is
        // checked only when each wait ends.
        yield return new WaitForSeconds( Random.Range( 0.3f, 2 ) );
        while ( !isCrash )
        {
            // Every vehicle starts at the same point, the one GetMaxPos gives, 1.5 lane lengths
            // behind the road center.
            Vector3 pos = GetMaxPos( isRightStraight, false );

            PutObstacle( pos, isRightStraight );

            yield return new WaitForSeconds( Random.Range( 1.1f, 2.2f ) );
        }
    }
    //OnActivateで呼ぶ
    protected IEnumerator PutFirstObstacle()
    {
        // Three frames pass before the first batch, and speedRate is checked again after them.
        yield return null;
        yield return null;
        yield return null;

        if ( speedRate <= 0 )
            yield break;

        // Integer overload with an exclusive maximum, so max is 1, 2 or 3.
        int max = Random.Range( 1, 4 );
        Vector3 pos = GetMaxPos( isRightStraight, false );
        for ( int i = 0; i < max; ++i )
        {
            // Offsets add up: steps of 12, 15 and 8 put vehicles 12, 27 and 35 units along Forward
            // from the spawn point.
            pos += Forward * Random.Range( 8f, 20f );
            PutObstacle( pos, isRightStraight );
            yield return null;
        }
    }

    private void PutObstacle(Vector3 spawnPos, bool isRight)
    {
        float rate = Random.value;
        // Below level 30 the split is taxi 30%, car 45%, bus 25%; from 30 on it is 25%, 40%, 35%.
        // Travel distance is laneLength * 3.3, e.g. 20 → 66.
        if (currentLevel < 30)
        {
            if (rate < 0.3f)
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, (float)laneLength * 3.3f, speedRate);
            else if (rate < 0.75f)
                SpawnObstacle(SpawnerType.Car, spawnPos, isRight, (float)laneLength * 3.3f, speedRate);
            else
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, (float)laneLength * 3.3f, speedRate);
        }
        else
        {
            if (rate < 0.25f)
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, (float)laneLength * 3.3f, speedRate);
            else if (rate < 0.65f)
                SpawnObstacle(SpawnerType.Car, spawnPos, isRight, (float)laneLength * 3.3f, speedRate);
            else
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, (float)laneLength * 3.3f, speedRate);
        }
    }
}
