/*
 * Places a bridge segment on an air-space floor and then swings its bridge object up and back in
 * an endless coroutine. When isStart is false, the bridge is turned 180 degrees and moved forward
 * by 0.65 road widths, so it acts as the far end. Place reads the flag once, so UpdateState must
 * run before it.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class MovableBridge : AirSpace
{
    [SerializeField] private bool isStart = default;
    [SerializeField] private List<Renderer> bridgePartsList = default;
    [SerializeField] private MapObject bridge = default;
    private Coroutine moveCor = default;

    public void UpdateState(bool _isStart) => isStart = _isStart;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        if (isStart == false)
        {
            bridge.Rotate(Vector3.up * 180, Space.World);
            transform.Translate(Forward * roadWidth * 0.65f);
        }
        // Stops any earlier loop so that placing the bridge again does not run two swings at once.
        if (moveCor != null) StopCoroutine(moveCor);
        moveCor = StartCoroutine(Move());
    }

    protected override void UpdateCenterColor()
    {
        if (centerFloor == null) return;
        centerFloor.sharedMaterial = EnvironmentManager.Instance.PlayerRoadMat;
        for (int i = 0; bridgePartsList.Count > i; i++)
        {
            bridgePartsList[i].sharedMaterial = EnvironmentManager.Instance.TreeMat;
        }
    }

    private IEnumerator Move()
    {
        var baseAngle = bridge.MyLocalRotation;
        // Angles above 180 are wrapped to negative so the 40-degree offset starts from a
        // continuous value; e.g. 350 becomes -10, and the raised target is -50 rather than 310.
        if (180 < baseAngle.x) baseAngle.x = baseAngle.x % 360 - 360;
        while (true)
        {
            // The waits make a 10.5 s loop: 3 s at rest, the swing to 40 degrees less in x, 4.5 s,
            // the swing back, then 3 s.
            yield return new WaitForSeconds(3);
            bridge.UpdateLocalRotation(baseAngle, baseAngle + Vector3.left * 40, 3);
            yield return new WaitForSeconds(3 + 1.5f);
            bridge.UpdateLocalRotation(baseAngle + Vector3.left * 40, baseAngle, 3);
            yield return new WaitForSeconds(3);
        }
    }
}
