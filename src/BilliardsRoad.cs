/*
 * A straight road segment set at an angle from the previous floor. Place reads the angle and
 * length from the floor table, then MakeRoad positions the road, sets up the turnaround points at
 * both ends and lays ground tiles. For turns of 3° or more it also adds a curved filler mesh at
 * the joint. SetNextFloor finishes the end point's exit and adds a second filler once the
 * following floor is known. Steering and arrival are decided by the turnaround points. Subclasses
 * spawn traffic through GetMaxPos and SpawnObstacle, and isCrash, set by the first OnCrash, is
 * what their loops check.
 */
using System.Linq;
using Dralavel;
using UnityEngine;

using System.Collections.Generic;


public class BilliardsRoad : AirSpace 
{
    /// <summary>
    /// Filled from freeParam1; its sign sets isRightStraight (zero or more means right).
    /// </summary>
    [SerializeField]
    [Range(-90f, 90f)]
    [ReadOnly]
    protected int directAngle = 30;

    /// <summary>
    /// Filled from freeParam2; sets the distance between the two turnaround points and the scale of
    /// spawn points.
    /// </summary>
    [ReadOnly]
    [SerializeField]
    protected int laneLength = 20;

    [SerializeField]
    private bool isApperCar;
    [SerializeField]
    protected TurnaroundPoint startTurnaroundPoint;
    [SerializeField]
    protected TurnaroundPoint endTurnaroundPoint;


    protected bool isRightStraight;
    protected bool isCrash = false;
    /// <summary>
    /// Holds the filler meshes made by PutFiller; OnDeactivate hides them and empties the list.
    /// </summary>
    protected List<MeshMaker> meshMakerList;

    protected override void Awake()
    {
        base.Awake();
        meshMakerList = new List<MeshMaker>();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        //Meshいったんなくすよ
        foreach (var mm in meshMakerList)
            mm.gameObject.SetActive(false);

        meshMakerList.Clear();
    }

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        // Both values must be set before MakeRoad, which builds everything from them.
        directAngle = floorInfo.freeParam1;
        laneLength = floorInfo.freeParam2;

        // A zero angle counts as right.
        isRightStraight = 0 <= directAngle;
        isCrash = false;
    
        MakeRoad();
    }

    //道つくるン
    protected virtual void MakeRoad()
    {
        Vector3 endFloorPos = EndPos;
        // Unit direction of this road, rotated about y; e.g. 30° gives about (0.5, 0, 0.866).
        Vector3 offsetStartPos = Quaternion.Euler(0f, directAngle, 0f) * Vector3.forward;
        Vector3 straitCenterPos = endFloorPos + offsetStartPos * (float)laneLength * 0.5f;
        //ちょっと足すの忘れたらすごいめんどいバグ起きる
        Vector3 filler = -PrevFloor.Forward * Mathf.Sin( (90 - Mathf.Abs( directAngle )) * Mathf.Deg2Rad ) * roadWidth * 0.5f;
        MyWorldPos = straitCenterPos + filler + Vector3.up * 0.02f;
        // The end carries twice the filler shift, which is the point the next floor builds from.
        EndPos = endFloorPos + offsetStartPos * (float)laneLength + filler * 2f;
        transform.forward = offsetStartPos;

        //ターンポイント　初期化
        startTurnaroundPoint.transform.position = MyWorldPos - offsetStartPos*laneLength*0.5f;
        startTurnaroundPoint.Activate( this, true );
        // The end point's enter and exit directions wait for SetNextFloor, because the next floor
        // is not known yet.
        startTurnaroundPoint.SetEnter( PrevFloor.Forward );
        startTurnaroundPoint.SetExit( offsetStartPos );

        endTurnaroundPoint.transform.position = MyWorldPos + offsetStartPos*laneLength*0.5f;
        endTurnaroundPoint.Activate( this, false );

        //道をおく
        SingletonMonoBehaviour<GroundManager>.Instance.PutGround( this, startTurnaroundPoint.transform.position, sideType );
        
        PutSideFloor(offsetStartPos, EndPos);

        StartCoroutine( ClearObstacle( roadWidth, directAngle ) );

        //ターンでパワーアップするのを防ぐ
        if ( directAngle <= -3 || 3 <= directAngle )
            PutFiller( PrevFloor.MyWorldPos ,PrevFloor.Forward, offsetStartPos, isRightStraight );
    }

    public override void SetNextFloor(BaseFloor nextFloor)
    {
        base.SetNextFloor(nextFloor);

        endTurnaroundPoint.SetEnter( Forward );
        endTurnaroundPoint.SetExit( nextFloor.transform.forward );

        if ( directAngle <= -3 || 3 <= directAngle )
            PutFiller( NextFloor.MyWorldPos, -NextFloor.Forward, -Forward, isRightStraight );
    }

    //ターンでパワーアップするのを防ぐため
    protected virtual void PutFiller( Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise )
    {
        // 1.1 - |angle|/90, capped at 1: 30° gives about 0.77, and 9° or less gives 1. Used only
        // to pull the final position back by cutRate * 0.2.
        float cutRate = Mathf.Min( 1.1f - Mathf.Clamp01( Mathf.Abs( directAngle ) / 90 ), 1f);
        // Equals sin(angle), signed; 30° gives 0.5. Callers only reach here when |angle| ≥ 3,
        // which keeps the roadWidth / sinN division finite.
        float sinN = Mathf.Cos( (90 - directAngle) * Mathf.Deg2Rad );

        Transform trans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject( SpawnerType.MeshMaker );
        MeshMaker mesh = trans.GetComponent<MeshMaker>();
        // The mesh is built with the object at the origin, so its points are offsets; it is moved
        // into place once the mesh is made.
        trans.transform.position = Vector3.zero;


        mesh.UpdateDirect( isClockwise );

        // Fixed half-width, not taken from roadWidth.
        float roadHalfWidth = 2.4f;

        //中心座標
        Vector3 center = ( forward*(roadWidth / sinN)*(isClockwise ? -1 : 1 )*0.98f );
        Vector3 outer = Quaternion.Euler( 0 , 90 * (isClockwise ? -1 : 1 ), 0f ) * forward *0.98f *roadWidth+ forward *roadHalfWidth;
        Vector3 async = -prevFloorForward * roadHalfWidth;
        Vector3 async2 = forward * roadHalfWidth;

        Vector3 asyncCenter = Vector3.zero;

        // Three control points each for the outer and inner edges; the inner edge runs from behind
        // the corner, through the origin, to along the new direction.
        List<Vector3> centerList = new List<Vector3>() { center, center + prevFloorForward*roadWidth,  outer };
        List<Vector3> asyncList = new List<Vector3>() { async, asyncCenter, async2 };


        Vector3 currentForward = Forward;

        int allStep = 20;
        List<MeshInfo> infoList = new List<MeshInfo>();
        // Inclusive bound: 21 samples, with t from 0 to 1 in steps of 0.05.
        for ( int i = 0; i <= allStep; ++i )
        {
            float t = Mathf.Clamp01( (float)i / (float)allStep );

            Vector3 currentPos = DralavelMath.CalcBezierPos( centerList, t );
            Vector3 currentAsyncPos = DralavelMath.CalcBezierPos( asyncList, t );
            Vector3 currentDirect = Vector3.Lerp( currentAsyncPos, currentPos, 0.5f );

            // isClockwise swaps which curve is passed first, so the two edges change places
            // between right and left turns.
            MeshInfo info = new MeshInfo( currentDirect, isClockwise ? currentAsyncPos : currentPos, isClockwise ? currentPos : currentAsyncPos );
            if ( i == allStep ) 
                info.SetDirect( currentForward );

            // Each earlier sample is pointed at the current midpoint. The last one has no
            // successor and takes the road's Forward instead.
            if ( 0 < i )
                infoList[infoList.Count - 1].SetDirect( ( currentDirect - infoList[infoList.Count - 1].Pos ).normalized );

            infoList.Add( info );
        }

        mesh.MakeMesh( infoList, SingletonMonoBehaviour<EnvironmentManager>.Instance.AdditionalLineMat, false, 0.02f );

        // Rotating the previous forward by ±45° and scaling by half-width * √2 reaches the joint
        // corner; e.g. roadWidth 4 puts it 2 ahead and 2 to the side.
        Vector3 kadomaxPos = prevFloorPos + Quaternion.Euler( 0, 45 * (isClockwise ? 1f : -1f ), 0f ) * prevFloorForward * (roadWidth * 0.5f) *Mathf.Sqrt(2) + -prevFloorForward*cutRate*0.2f;
        trans.transform.position = kadomaxPos + Vector3.up*0.03f;
        meshMakerList.Add( mesh );
    }

    public override Vector3 UpdateForward(float interval, Transform playerTrans)
    {
        // Turnaround points take over steering while the player is leaving them. Otherwise the
        // forward eases toward the road's direction; e.g. interval 0.1 moves it 30% of the way per
        // call.
        if ( startTurnaroundPoint.ExitPlayer )
            return startTurnaroundPoint.GetForward();

        if ( endTurnaroundPoint.ExitPlayer )
            return endTurnaroundPoint.GetForward();

        return Vector3.Lerp(playerTrans.forward, transform.forward, interval * 3f);
    }

    public override bool IsReached(Transform playerTrans)
    {
        return endTurnaroundPoint.IsPassed;
    }

    //アスファルトを両側に置くよ
    protected virtual void PutSideFloor(Vector3 forward, Vector3 endPos)
    {
        PutSideFloor( forward, startTurnaroundPoint.transform.position, endPos );
    }

    //道の横にアスファルト置く
    protected void PutSideFloor(Vector3 forward, Vector3 startPos, Vector3 endPos)
    {
        float _endPosZ = endPos.z + roadWidth;
        //floorのZ小さいほど
        //負のdirが水平に近いほどx(-)*z

        float diffXrate;
        // Each step moves roadWidth along z and sideways by roadWidth * tan(|angle|); the sign
        // follows forward.x.
        if ( 0 < forward.x  )
            //directangleに応じたズレ量
            diffXrate = Mathf.Tan( Mathf.Abs(directAngle) * Mathf.Deg2Rad ) * roadWidth;
        else
            diffXrate = -(Mathf.Tan( Mathf.Abs(directAngle) * Mathf.Deg2Rad ) * roadWidth);

        Vector3 diff = Vector3.forward * roadWidth + Vector3.right * diffXrate;
        // Angles within ±2° snap to a pure z step.
        if ( -2 <= directAngle && directAngle <= 2 )
            diff = Vector3.forward * roadWidth;

        Vector3 currentPos = startPos +diff;
        // Only z ends the loop. Each step adds roadWidth to z, so tiles are placed until the end's
        // z plus one road width is reached.
        while(currentPos.z <endPos.z + roadWidth )
        {
            SingletonMonoBehaviour<GroundManager>.Instance.PutGround( this, currentPos, sideType );
            currentPos += diff;
        }
    }

    /// <summary>
    /// Both parameters are ignored; the point lies 1.5 lane lengths behind the center, one lane
    /// length before the start point (laneLength 20 → 30 and 20).
    /// </summary>
    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        //進行方向のいちばん奥　ここから同じdice一周させる
        return MyWorldPos + Vector3.up *0.02f - Forward * (float)laneLength * 3f * 0.5f;
    }

    protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1f )
    {
        Obstacle obs = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject( type ).GetComponent<Obstacle>();
        obs.MoveWorldPos(spawnPos);
        obs.transform.forward = Forward;
        // distance and speedRate go to the obstacle; the floor's gimmick, if any, sees the
        // obstacle only after Init.
        obs.Init(this, distance, speedRate);

        if (myFloorInfo.myGimmick != null)
        {
            myFloorInfo.myGimmick.OnSpawnObstacle(obs);
        }
    }

    protected override void UpdateCenterColor()
    {
        // Nothing is recolored when there is no center floor.
        if (centerFloor == null) return;
        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    public override void OnCrash()
    {
        // Only the first crash counts; Place clears the flag for the next use.
        if (isCrash) return;
        isCrash = true;
    }

    protected override MapObject[] GetObstaclesOnRoad()
    {
        Vector3 center = MyWorldPos;
        // Box depth is half the road width plus half the z gap between the turnaround points; e.g.
        // width 4 and a 20 gap give 12.
        float height = (roadWidth*0.5f) + Mathf.Abs( endTurnaroundPoint.transform.position.z -  startTurnaroundPoint.transform.position.z )*0.5f;
        Vector3 size = new Vector3(roadLength, 3f, height );
        int mask = LayerMask.GetMask(new string[] { "Obstacle" });
        // Searches only the Obstacle layer; every hit must carry a MapModel or the Select fails.
        return ObjectSearcher.GetObject(ObjectSearcher.Form.Box, center, size, mask)
            .Select( n => 
                n.GetComponent<MapModel>().MapObj ).ToArray();
    }

    public override void Passed()
    {
        base.Passed();
        ((TargetTrackingCamera)SingletonMonoBehaviour<CameraProvider>.Instance.Tracker).UpdateUseApproach(true);
    }

    public override void Reached( Transform pTrans )
    {
        base.Reached(pTrans);
        ((TargetTrackingCamera)SingletonMonoBehaviour<CameraProvider>.Instance.Tracker).UpdateUseApproach(false);
    }
}
