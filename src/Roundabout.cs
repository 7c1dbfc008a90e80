/*
 * Builds and runs one roundabout section: a circular center between two straight side roads along
 * +z, with obstacles spawned to travel around part of the circle. Place reads the angles and
 * obstacle speed from the floor info and lays the pieces out from the previous floor's EndPos. It
 * also precomputes the player's arc of waypoints. Reached hands those waypoints to the player's
 * WayPointMover and turns kinematic mode off, and Passed turns it back on.
 */
using Dralavel;
using System.Collections.Generic;
using UnityEngine;

public class Roundabout : BilliardsRoad
{
    [SerializeField]
    private float radius = 25f;
    private float sideRoadLength = 7f;
    private int startAngle;
    private int endAngle;

    [SerializeField]
    private Renderer startObstacleRoad;
    [SerializeField]
    private Renderer endObstacleRoad;

    [SerializeField]
    private Renderer startPlayerRoad;
    [SerializeField]
    private Renderer endPlayerRoad;
    [SerializeField]
    private Transform roundPart;
    [SerializeField]
    private bool isDebugView;

    [SerializeField]
    private ObstacleTurnaroundPoint startObstacleTurnaroundPoint;
    [SerializeField]
    private ObstacleTurnaroundPoint endObstacleTurnaroundPoint;

    private Vector3[] wayPoints;
    private PlayerMover playerMover;
    private ObstacleSpawner obstacleSpawner;
    [SerializeField]
    private Transform obstaclePosTrans;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        // freeParam1 and freeParam2 are angles in degrees, measured as in GetRoundPoint;
        // freeParam3 is passed on as the obstacle speed.
        startAngle = floorInfo.freeParam1;
        endAngle = floorInfo.freeParam2;
        // Resets the crash guard so OnCrash acts once per placement.
        isCrash = false;
        float speed = floorInfo.freeParam3;

        float targetZpos = roadWidth / 2;
        var startPos = Vector3.zero;

        if (PrevFloor == null)
        {
            startPos = Vector3.back * roadWidth * 3;
        }
        else
        {
            startPos = PrevFloor.EndPos + Vector3.forward * targetZpos;
        }

        startPos.z += sideRoadLength;

        MoveWorldPos(startPos);

        startTurnaroundPoint.transform.position = startPos;
        startTurnaroundPoint.Activate(this, true);

        // The center goes one radius past the start turnaround. Every later GetRoundPoint call
        // reads this position, so those calls must stay after it.
        startPos.z += radius;
        centerFloor.transform.position = startPos;
        roundPart.position = startPos;
        UpdateLocalRotation(Vector3.right * slopeAngle);

        startPos.z += radius;
        endTurnaroundPoint.transform.position = startPos;
        endTurnaroundPoint.Activate(this, false);

        // With the defaults (side road 7, radius 25), EndPos lies 25 + 25 + 7 − 1.5 = 55.5 ahead
        // of the start turnaround point on z.
        startPos.z += sideRoadLength;
        startPos += Vector3.back * 1.5f;
        EndPos = startPos;

        // The path starts where the previous floor ends (the first floor's start as above) and runs
        // 0 to 180 degrees, just inside the circle at -0.1.
        Vector3 prevEndPos = PrevFloor == null ? Vector3.back * roadWidth * 3 - Vector3.forward * targetZpos : PrevFloor.EndPos;
        wayPoints = GetWayPoints(prevEndPos + Vector3.forward * (sideRoadLength - 1), 0, 180, -0.1f);

        startObstacleRoad.transform.localRotation = Quaternion.Euler(Vector3.up * startAngle);

        endObstacleRoad.transform.localRotation = Quaternion.Euler(Vector3.up * endAngle);

        var spawnerTrans = ObjectPutter.Instance.PutObject(SpawnerType.ObstacleSpawner);
        spawnerTrans.SetPositionAndRotation(obstaclePosTrans.position, obstaclePosTrans.rotation);
        obstacleSpawner = spawnerTrans.GetComponent<ObstacleSpawner>();

        obstacleSpawner.Activate(this, speed, () => { return Random.Range(1f, 3f); }, false);

        // Adding 180 flips each angle to the opposite side of the circle. The obstacle path starts
        // 2 outside the radius and runs 0.5 beyond it.
        startObstacleTurnaroundPoint.transform.position = GetRoundPoint(startAngle + 180, radius + 2);
        var obstacleWayPoints = GetWayPoints(GetRoundPoint(startAngle + 180, radius + 2), startAngle + 180, endAngle + 180, 0.5f);
        startObstacleTurnaroundPoint.Init(obstacleWayPoints);

        endObstacleTurnaroundPoint.transform.position = GetRoundPoint(endAngle + 180, radius + 7);

        PutSideFloor(Forward, startTurnaroundPoint.transform.position - Vector3.forward * sideRoadLength, EndPos);

        UpdateCenterColor();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        // Depends on Place having created obstacleSpawner.
        obstacleSpawner.Deactivate();
        base.OnDeactivate();
    }

    /// <summary>
    /// Builds an arc from startPos around the center in 15-degree steps. The first two points blend
    /// from startPos onto the circle at from + 15. Middle points use radius + radiusDiff. The end
    /// adds a blend to radius + 2 at to, then points at radius + 5 and + 10 that lead off the
    /// circle. For 0 to 180, pointCount is 11, the loop adds angles 30 to 165, and 17 points
    /// result.
    /// </summary>
    private Vector3[] GetWayPoints(Vector3 startPos, float from, float to, float radiusDiff)
    {
        var wayPoints = new List<Vector3>();

        // Makes the sweep always run upward in angle: 270 to 90 becomes 270 to 450, a 180-degree
        // sweep.
        if (to < from)
        {
            to += 360;
        }

        var angleDelta = Mathf.Abs(from - to);

        var pointCount = (int)(angleDelta / 15) - 1;

        wayPoints.Add(startPos);
        var roundPoint = GetRoundPoint(from + 15f, radius);
        wayPoints.Add(Vector3.Slerp(startPos, roundPoint, 0.5f));
        wayPoints.Add(roundPoint);

        for (int i = 1; i < pointCount; i++)
        {
            var angle = from + (i + 1) * 15;
            roundPoint = GetRoundPoint(angle, radius + radiusDiff);

            wayPoints.Add(roundPoint);
        }

        var destRoundPoint = GetRoundPoint(to, radius + 2);
        wayPoints.Add(Vector3.Slerp(roundPoint, destRoundPoint, 0.5f));
        wayPoints.Add(destRoundPoint);
        wayPoints.Add(GetRoundPoint(to, radius + 5f));
        wayPoints.Add(GetRoundPoint(to, radius + 10f));

        return wayPoints.ToArray();
    }

    /// <summary>
    /// Maps a degree angle to a point around centerFloor in the xz plane: 0 lies at −z from the
    /// center, 90 at −x, 180 at +z.
    /// </summary>
    private Vector3 GetRoundPoint(float angle, float radius)
    {
        angle = (-angle - 90) * Mathf.Deg2Rad;
        return centerFloor.transform.position + radius * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
    }

    public override Vector3 UpdateForward(float interval, Transform playerTrans)
    {
        return Vector3.forward;
    }

    protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise)
    {
        return;
    }

    public override void Reached(Transform cTrans)
    {
        // The player's mover leaves kinematic mode and gets this floor's waypoints before the base
        // handling runs.
        playerMover = ((ThisGameManager)GameManager.Instance).Player.GetComponent<PlayerMover>();
        playerMover.IsKinematic = false;
        playerMover.WayPointMover.Init(wayPoints);
        base.Reached(cTrans);
    }

    public override void Passed()
    {
        playerMover.IsKinematic = true;
        base.Passed();
    }

    public override void OnCrash()
    {
        if (isCrash)
        {
            return;
        }

        isCrash = true;

        obstacleSpawner.OnCrash();
    }

    protected override void UpdateCenterColor()
    {
        base.UpdateCenterColor();

        startObstacleRoad.sharedMaterial = EnvironmentManager.Instance.PlayerRoadMat;
        endObstacleRoad.sharedMaterial = EnvironmentManager.Instance.PlayerRoadMat;
        startPlayerRoad.sharedMaterial = EnvironmentManager.Instance.PlayerRoadMat;
        endPlayerRoad.sharedMaterial = EnvironmentManager.Instance.PlayerRoadMat;
        centerFloor.sharedMaterial = EnvironmentManager.Instance.PlayerRoadMat;
    }
}
