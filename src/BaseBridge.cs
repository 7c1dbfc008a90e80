/*
 * Bridge road that stretches its center floor when nearly straight and spawns obstacles only when
 * speedRate is positive.
 */
using UnityEngine;

public class BaseBridge : BilliardsCarRoad
{
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        // The stretch applies when the angle is strictly between -5 and 5 and freeParam3 is not
        // positive.
        if (-5 < directAngle && directAngle < 5
            && floorInfo.freeParam3 <= 0)
        {
            var scale = centerFloor.transform.localScale;
            scale.z = laneLength;
            centerFloor.transform.localScale = scale;
        }

        if (speedRate <= 0)
        {
            StopCoroutine(obstacleCor);
        }
    }

    protected override void OnActivate()
    {
        // This override does not call base.OnActivate.
        if (speedRate <= 0)
        {
            return;
        }
        obstacleCor = StartCoroutine(SpawnObstacle());
    }
}
