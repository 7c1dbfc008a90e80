/*
 * Base class for one floor tile: it places itself after PrevFloor using the slope, turn and step
 * of a level table entry, detects when a player transform has crossed it, and spawns or clears
 * obstacles on a road along world x. Init resets state and calls Place, which chains off
 * PrevFloor.EndPos, so tiles must be initialised in order. Turns between tiles get a curved mesh
 * from PutFiller, and pooled objects come from ObjectPutter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dralavel;
using UnityEngine;

public abstract class BaseFloor : MapObject
{
    protected float roadLength;
    protected float roadWidth;
    protected int slopeAngle;
    protected int horizontalAngle;
    protected LevelTable.Floor myFloorInfo;

    [SerializeField]
    [ReadOnly]
    private int floorId;

    [SerializeField]
    [ReadOnly]
    private int totalFloorId;

    /// <summary>
    /// Smallest player distance seen so far by IsReached; Init resets it to 99999 so the first
    /// check always records a value.
    /// </summary>
    [HideInInspector]
    public float prevDiff;

    public float RoadLength
    {
        get { return roadLength; }
    }

    public float RoadWidth
    {
        get { return roadWidth; }
    }

    public int SlopeAngle
    {
        get { return slopeAngle; }
    }

    public int HorizontalAngle
    {
        get { return horizontalAngle; }
    }

    public LevelTable.Floor MyFloorInfo
    {
        get { return myFloorInfo; }
    }

    public BaseFloor PrevFloor { get; private set; }

    public BaseFloor NextFloor { get; private set; }

    public Vector3 EndPos { get; protected set; }

    public int FloorId
    {
        get { return floorId; }
        set { floorId = value; }
    }

    public int TotalFloorId
    {
        get { return totalFloorId; }
        set { totalFloorId = value; }
    }

    public bool IsPassed { get; private set; }

    /// <summary>
    /// Sets the same fields as Init but does not place the tile or touch ids, NextFloor or
    /// IsPassed; EndPos becomes the current world position.
    /// </summary>
    public void SetParameter(BaseFloor prevFloor, LevelTable.Floor floorInfo, float _roadLength, float _roadWidth)
    {
        PrevFloor = prevFloor;
        roadLength = _roadLength;
        roadWidth = _roadWidth;
        myFloorInfo = floorInfo;
        slopeAngle = floorInfo.slopeAngle;
        horizontalAngle = floorInfo.horizontalAngle;
        EndPos = MyWorldPos;
    }

    /// <summary>
    /// Sizes, angles and PrevFloor are assigned before Place because Place reads them; the
    /// gimmick's Prepare runs last, once the tile has its final position.
    /// </summary>
    public virtual void Init(BaseFloor prevFloor, LevelTable.Floor floorInfo, float _roadLength, float _roadWidth, int floorNum, int totalFloorNum)
    {
        if (NextFloor != null)
        {
            NextFloor = null;
        }
        prevDiff = 99999f;
        PrevFloor = prevFloor;
        roadLength = _roadLength;
        roadWidth = _roadWidth;
        myFloorInfo = floorInfo;
        slopeAngle = floorInfo.slopeAngle;
        horizontalAngle = floorInfo.horizontalAngle;
        FloorId = floorNum;
        TotalFloorId = totalFloorNum;
        IsPassed = false;
        Place(floorInfo);
        if (floorInfo.myGimmick != null)
        {
            floorInfo.myGimmick.Prepare(this);
        }
    }

    /// <summary>
    /// Flat straight case: both slopes 0 give an offset of roadWidth along world forward, so with
    /// roadWidth 4 each tile sits 4 past the previous EndPos, and the first tile sits at z = -12.
    /// </summary>
    protected virtual void Place(LevelTable.Floor floorInfo)
    {
        float halfWidth = roadWidth / 2f;
        Vector3 pos = Vector3.zero;
        if (PrevFloor == null)
        {
            pos = Vector3.back * roadWidth * 3f;
        }
        else
        {
            // Half a width along the previous slope plus half along this one joins the two tiles
            // edge to edge when their pitches differ.
            Vector3 offset = Quaternion.Euler(PrevFloor.SlopeAngle, 0f, 0f) * Vector3.forward * halfWidth
                + Quaternion.Euler(slopeAngle, 0f, 0f) * Vector3.forward * halfWidth;
            pos = PrevFloor.EndPos + offset;
        }
        MoveWorldPos(pos);
        UpdateLocalRotation(Vector3.right * slopeAngle);
        if (PrevFloor != null)
        {
            // Turns take their own path: the tile is laid straight along the previous forward,
            // then swung about a rear corner.
            if (horizontalAngle != 0 || PrevFloor.HorizontalAngle != 0)
            {
                Vector3 prevForward = PrevFloor.Forward;
                transform.forward = prevForward;
                MoveWorldPos(PrevFloor.EndPos + Forward * roadWidth);
                int angleDiff = horizontalAngle - PrevFloor.HorizontalAngle;
                if (angleDiff != 0)
                {
                    // The pivot lies half a diagonal of a roadWidth square from the centre, at 135
                    // degrees (back right) for a positive angleDiff and 225 degrees (back left)
                    // otherwise.
                    Vector3 pivot = MyWorldPos + Quaternion.Euler(0f, 135 + (angleDiff <= 0 ? 90 : 0), 0f) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2f);
                    transform.RotateAround(pivot, Vector3.up, angleDiff);
                }
                // Rotating about the rear edge by the slope difference restores the pitch change
                // relative to the previous tile.
                MyTrans.RotateAround(MyWorldPos - Forward * halfWidth, MyTrans.right, slopeAngle - PrevFloor.SlopeAngle);
                if (angleDiff != 0)
                {
                    PutFiller(angleDiff > 0);
                }
            }
        }
        // Translate works in local space, so the step follows the tile's rotation; EndPos is
        // recorded afterwards so the next tile chains from the raised position.
        transform.Translate(Vector3.up * floorInfo.step);
        EndPos = MyWorldPos;
    }

    public virtual void SetNextFloor(BaseFloor nextFloor)
    {
        NextFloor = nextFloor;
    }

    /// <summary>
    /// Vector3.Lerp clamps t, so interval 0.1 moves 40 percent toward the tile's forward and any
    /// interval of 0.25 or more returns it exactly.
    /// </summary>
    public virtual Vector3 UpdateForward(float interval, Transform playerTrans)
    {
        Vector3 forward = transform.forward;
        return Vector3.Lerp(playerTrans.forward, forward, interval * 4f);
    }

    /// <summary>
    /// Returns false while the distance to the target keeps shrinking or stays equal; once it
    /// grows, returns true only if the player's world z has passed target z minus half the width.
    /// The target is the next tile's position, or this tile's own when there is none.
    /// </summary>
    public virtual bool IsReached(Transform playerTrans)
    {
        Vector3 targetPos = Vector3.zero;
        if (NextFloor == null)
        {
            targetPos = MyWorldPos;
        }
        else
        {
            targetPos = NextFloor.MyWorldPos;
        }
        float diff = (targetPos - Forward * roadWidth * 0.5f - playerTrans.position).magnitude;
        if (diff < prevDiff)
        {
            prevDiff = diff;
            return false;
        }
        if (diff == prevDiff)
        {
            return false;
        }
        float zDiff = targetPos.z - roadWidth * 0.5f - playerTrans.position.z;
        return zDiff < 0f;
    }

    public virtual void Passed()
    {
        IsPassed = true;
    }

    public virtual void Reached(Transform playerTrans)
    {
    }

    public virtual void OnCrash()
    {
    }

    /// <summary>
    /// Deactivating the tile also deactivates each obstacle found on its road.
    /// </summary>
    protected override void OnDeactivate()
    {
        foreach (MapObject obstacle in GetObstaclesOnRoad())
        {
            obstacle.Deactivate();
        }
    }

    protected virtual MapObject[] GetObstaclesOnRoad()
    {
        Vector3 center = MyWorldPos;
        // The box spans roadLength along world x, slightly under roadWidth along z and 3 above and
        // below the centre; trains are dropped from the result.
        Vector3 halfExtents = new Vector3(roadLength / 2f, 3f, roadWidth / 2f - 0.1f);
        int layerMask = LayerMask.GetMask("Obstacle");
        return ObjectSearcher.GetObject(ObjectSearcher.Form.Box, center, halfExtents, layerMask)
            .Select(n => n.GetComponent<MapModel>().MapObj)
            .Where(n => n.GetComponent<Train>() == null)
            .ToArray();
    }

    /// <summary>
    /// Returns one end of the road along world x, lifted 0.02; with isShift the right end moves a
    /// quarter width backward and the left end a quarter width forward along the slope, one lane
    /// per side.
    /// </summary>
    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        Vector3 pos = MyWorldPos + Vector3.up * 0.02f;
        if (isRight)
        {
            pos += Vector3.right * roadLength * 0.5f;
            if (isShift)
            {
                pos += Quaternion.Euler(slopeAngle, 0f, 0f) * Vector3.back * roadWidth * 0.25f;
            }
        }
        else
        {
            pos += Vector3.left * roadLength * 0.5f;
            if (isShift)
            {
                pos += Quaternion.Euler(slopeAngle, 0f, 0f) * Vector3.forward * roadWidth * 0.25f;
            }
        }
        return pos;
    }

    /// <summary>
    /// Obstacles face +x, or -x on the right lane, and Init gets roadLength as the distance.
    /// </summary>
    protected void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float speedRate = 1f)
    {
        Obstacle obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        Vector3 rotation = Vector3.up * 90f;
        if (isRightLane)
        {
            rotation *= -1f;
        }
        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rotation);
        obstacle.Init(this, roadLength, speedRate);
        if (myFloorInfo.myGimmick != null)
        {
            myFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
        }
    }

    /// <summary>
    /// A four-argument call binds to the other overload, since C# prefers the candidate that needs
    /// no default value; passing a distance takes five arguments.
    /// </summary>
    protected virtual void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float distance, float speedRate = 1f)
    {
        Obstacle obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        Vector3 rotation = Vector3.up * 90f;
        if (isRightLane)
        {
            rotation *= -1f;
        }
        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rotation);
        obstacle.Init(this, distance, speedRate);
        if (myFloorInfo.myGimmick != null)
        {
            myFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
        }
    }

    /// <summary>
    /// As an iterator it runs only through StartCoroutine; after three frames it deactivates every
    /// Obstacle-layer collider, triggers included, in a box 1.2 widths wide, 20 high and 600 long,
    /// turned rotateAngle about y.
    /// </summary>
    protected IEnumerator ClearObstacle(float width, int rotateAngle)
    {
        yield return null;
        yield return null;
        yield return null;
        Collider[] colliders = Physics.OverlapBox(transform.position, new Vector3(width * 0.6f, 10f, 300f),
            Quaternion.Euler(Vector3.up * rotateAngle), LayerMask.GetMask("Obstacle"), QueryTriggerInteraction.Collide);
        if (colliders == null || colliders.Length == 0)
        {
            yield break;
        }
        for (int count = colliders.Length, i = 0; i < count; i++)
        {
            colliders[i].GetComponent<MapModel>().MapObj.Deactivate();
        }
    }

    protected virtual void UpdateCenterColor()
    {
    }

    /// <summary>
    /// Corners lie half a diagonal from each centre: the previous tile's front corners at plus and
    /// minus 45 degrees, this tile's rear corners at 135 and 225. Points are taken relative to
    /// origin, the previous front corner on the turning side, and the filler is moved there at the
    /// end.
    /// </summary>
    protected virtual void PutFiller(bool isClockwise)
    {
        Vector3 origin = PrevFloor.EndPos + Quaternion.Euler(0f, isClockwise ? 45 : -45, 0f) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2f);
        Vector3 prevRight = PrevFloor.EndPos + Quaternion.Euler(0f, 45f, 0f) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2f) - origin;
        Vector3 prevLeft = PrevFloor.EndPos + Quaternion.Euler(0f, -45f, 0f) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2f) - origin;
        Vector3 currentRight = MyWorldPos + Quaternion.Euler(0f, 135f, 0f) * Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2f) - origin;
        Vector3 currentLeft = MyWorldPos + Quaternion.Euler(0f, 225f, 0f) * Forward * (roadWidth * 0.5f) * Mathf.Sqrt(2f) - origin;
        List<Vector3> firstEdge = new List<Vector3>();
        List<Vector3> secondEdge = new List<Vector3>();
        if (isClockwise)
        {
            firstEdge.Add(prevLeft);
            // The middle control point is the edge midpoint pushed sideways by one percent of the
            // width, giving each quadratic edge a slight bulge.
            firstEdge.Add((prevLeft + currentLeft) * 0.5f + Quaternion.Euler(0f, -90f, 0f) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
            firstEdge.Add(currentLeft);
            secondEdge.Add(prevRight);
            secondEdge.Add((prevRight + currentRight) * 0.5f + Quaternion.Euler(0f, -90f, 0f) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
            secondEdge.Add(currentRight);
        }
        else
        {
            firstEdge.Add(prevRight);
            firstEdge.Add((prevRight + currentRight) * 0.5f + Quaternion.Euler(0f, 90f, 0f) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
            firstEdge.Add(currentRight);
            secondEdge.Add(prevLeft);
            secondEdge.Add((prevLeft + currentLeft) * 0.5f + Quaternion.Euler(0f, 90f, 0f) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
            secondEdge.Add(currentLeft);
        }
        Transform fillerTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker);
        MeshMaker meshMaker = fillerTrans.GetComponent<MeshMaker>();
        int divisions = 10;
        Vector3 forward = Forward;
        List<MeshInfo> meshInfos = new List<MeshInfo>();
        // Eleven samples, rate 0 to 1 in steps of 0.1, give ten segments; each sample's two sides
        // are swapped by turn direction to keep one side order.
        for (int i = 0; i <= divisions; i++)
        {
            float rate = Mathf.Clamp01((float)i / divisions);
            Vector3 firstPos = DralavelMath.CalcBezierPos(firstEdge, rate);
            Vector3 secondPos = DralavelMath.CalcBezierPos(secondEdge, rate);
            Vector3 center = Vector3.Lerp(secondPos, firstPos, 0.5f);
            MeshInfo info = new MeshInfo(center, isClockwise ? secondPos : firstPos, isClockwise ? firstPos : secondPos);
            if (i == divisions)
            {
                info.SetDirect(forward);
            }
            // Each earlier sample is pointed at the next centre once it is known; the last sample
            // takes this tile's forward.
            if (i > 0)
            {
                meshInfos[meshInfos.Count - 1].SetDirect((center - meshInfos[meshInfos.Count - 1].Pos).normalized);
            }
            meshInfos.Add(info);
        }
        meshMaker.MakeMesh(meshInfos, SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat, false, 0f);
        fillerTrans.transform.position = origin;
    }
}
