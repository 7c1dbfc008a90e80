/*
 * A road crossed by a train. It keeps the base road's geometry, but its direction comes from the
 * floor's third parameter, and it drives a crossing alarm found among its children. SpawnTrain
 * places one train at a far end, facing along or against the road. Activation starts the alarm and
 * clears isCrash, and the first crash stops the alarm.
 */
using UnityEngine;
using Dralavel;

public class BilliardsTrainRoad : BilliardsRoad, ITrainRoad
{
    private CrossingAlarm alarm;
    private Train train;

    private Coroutine cor;

    private bool spawnTrainDirect = false;

    protected override void Awake()
    {
        base.Awake();
        alarm = GetComponentInChildren<CrossingAlarm>();
    }

    protected override void Place( LevelTable.Floor floorInfo )
    {
        base.Place( floorInfo );

        // 0 means right and any other value means left, replacing the angle-based value base Place
        // set.
        isRightStraight = floorInfo.freeParam3 == 0? true : false;
    }

    protected override void OnActivate()
    {
        // Only the alarm and the crash flag are touched here.
        alarm.Activate();
        isCrash = false;

    }

    protected override void OnDeactivate()
    {
        alarm.Deactivate();
        base.OnDeactivate();
    }

    public void SpawnTrain()
    {
        Vector3 pos = GetMaxPos(isRightStraight,false);
        // The train travels five lane lengths, e.g. 20 → 100.
        int length = laneLength * 5;
        SpawnObstacle( SpawnerType.Train, pos, isRightStraight, length, 1f );
        
    }

    protected override Vector3 GetMaxPos(bool isRight,bool isShift = true)
    {
        // Three lane lengths behind the center for right and ahead for left, matching the facing
        // set in SpawnObstacle.
        return MyWorldPos + Vector3.up * 0.02f + Forward * (isRight ? -laneLength : laneLength) * 3;
    }

    protected override void SpawnObstacle( SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1f )
    {
        Obstacle obs = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject( type ).GetComponent<Obstacle>();
        obs.MoveWorldPos(spawnPos);
        // Faces Forward for right and the reverse for left; unlike the base version, no gimmick
        // hook runs.
        obs.transform.forward = Forward * (isRight ? 1 : -1);
        obs.Init(this, distance, speedRate);
    }

    public override void OnCrash()
    {
        if ( isCrash ) return;

        isCrash = true;
        alarm.StopAlart();
    }
}
