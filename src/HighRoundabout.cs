/*
 * Elevated roundabout side piece. Activate reads start and end angles and a duration from the
 * floor table and turns the two obstacle parents to those angles. It then spawns an
 * ObstacleSpawner and builds a ring path of waypoints for the start turnaround point. The path
 * goes from the start angle to the end angle and then outward. Activate must run before
 * OnDeactivate or OnCrash, because it assigns obstacleSpawner.
 */
using Dralavel;
using System.Collections.Generic;
using UnityEngine;

// 高架。
// 高速道路に並行しているタイプ。
public class HighRoundabout : BaseSide {
    #region フィールド変数

    //--------------------------------------
    [ SerializeField ] private float radius = 25;                               // 環半径
    [ SerializeField ] private Transform startObstacleTrans = null;             // スタートの障害物の親
    [ SerializeField ] private Transform endObstacleTrans = null;               // エンドの障害物の親
    [ SerializeField ] private bool isDebugView = false;                        // デバッグ表示

    private float sideRoadLength = 7;                                           // 左右の道の長さ
    /// <summary>
    /// Degrees taken from freeParam1; endAngle comes from freeParam2.
    /// </summary>
    private int startAngle = 0;                                                 // 開始角度
    private int endAngle = 0;                                                   // 終了角度

    /// <summary>
    /// Cleared on each Activate so that OnCrash forwards only the first crash of each activation.
    /// </summary>
    private bool isCrash = false;                                               // 衝突したか

    [ SerializeField ] private ObstacleTurnaroundPoint startObstacleTurnaroundPoint = null;     // スタートの障害物の方向換算
    [ SerializeField ] private ObstacleTurnaroundPoint endObstacleTurnaroundPoint = null;       // エンドの障害物の方向換算

    private PlayerMover playerMover = null;                                     // 対象のプレイヤー
    private ObstacleSpawner obstacleSpawner;                                    // 障害物生成
    [ SerializeField ] private Transform obstaclePosTrans;                      // 障害物生成位置
    #endregion フィールド変数

    [ SerializeField ] private Transform pillerParent = null;
    [ SerializeField ] private GameObject roundPart;

    #region Monobehaviourライフサイクル関数

    //--------------------------------------
    protected override void Awake() {
        base.Awake();

        UpdateState();
    }

    /// <summary>
    /// Requires every child of pillerParent to have a Renderer; each child is given the
    /// environment's tree material.
    /// </summary>
    void UpdateState() {
        foreach ( Transform trans in pillerParent ) {
            trans.GetComponent<Renderer>().sharedMaterial = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
        }
    }

    #endregion Monobehaviourライフサイクル関数

    //------------------------------------
    // 外部呼び出し
    public void Activate( BaseFloor floor, LevelTable.Floor floorInfo ) {
        transform.localRotation = Quaternion.Euler( Vector3.zero );

        isCrash = false;

        startAngle = floorInfo.freeParam1;
        endAngle = floorInfo.freeParam2;

        float duration = floorInfo.freeParam3;

        startObstacleTrans.transform.localRotation = Quaternion.Euler( Vector3.up * startAngle );
        endObstacleTrans.transform.localRotation = Quaternion.Euler( Vector3.up * endAngle );

        // The spawner runs for freeParam3 with random intervals of 1 to 3 between spawns.
        Transform obstacleTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject( SpawnerType.ObstacleSpawner );
        obstacleTrans.SetPositionAndRotation( obstaclePosTrans.position, obstaclePosTrans.rotation );
        obstacleSpawner = obstacleTrans.GetComponent<ObstacleSpawner>();
        obstacleSpawner.Activate( floor, duration, () => Random.Range( 1.0f, 3.0f ), false );

        // GetRoundPoint(a + 180) equals (sin a, 0, cos a) times the radius, which is the forward
        // direction of a y rotation by a. The path therefore starts in line with
        // startObstacleTrans, 2.2 units up and 2 units outside the ring.
        Vector3[] wayPoints = GetWayPoints( transform.position + Vector3.up * 2.2f, GetRoundPoint( startAngle + 180, radius + 2 ), startAngle + 180, endAngle + 180, 0.25f );
        startObstacleTurnaroundPoint.Init( wayPoints );

        // Also places a plain ground piece at the floor's end position.
        Dralavel.SingletonMonoBehaviour<GroundManager>.Instance.PutGround( floor, floor.EndPos, SideType.Ground );
    }

    //--------------------------------------
    protected override void OnActivate() {
        base.OnActivate();
    }

    //--------------------------------------
    protected override void OnDeactivate() {
        obstacleSpawner.Deactivate();
        base.OnDeactivate();
    }

    //--------------------------------------
    // 環上の経路
    private Vector3[] GetWayPoints( Vector3 diff, Vector3 startPos, float from, float to, float radiusDiff ) {
        List<Vector3> retList = new List<Vector3>();
        if ( to < from ) to += 360;
        int loop = (int)( Mathf.Abs( from - to ) / 15f ) - 1;

        retList.Add( diff + startPos );

        Vector3 diffVec = GetRoundPoint( from + 15, radius );
        // Slerp on offsets from the centre keeps the midpoint near the arc instead of cutting the
        // chord.
        retList.Add( diff + Vector3.Slerp( startPos, diffVec, 0.5f ) );
        retList.Add( diff + diffVec );

        // When loop is 1 or less this adds nothing, and the exit midpoint is taken from the
        // 15-degree point.
        for ( int cnt = 1; cnt < loop; cnt++ ) {
            float angle = from + ( cnt + 1 ) * 15;
            diffVec = GetRoundPoint( angle, radius + radiusDiff );
            retList.Add( diff + diffVec );
        }

        Vector3 retVec = GetRoundPoint( to, radius + 2 );
        retList.Add( diff + Vector3.Slerp( diffVec, retVec, 0.5f ) );
        retList.Add( diff + retVec );

        retList.Add( diff + GetRoundPoint( to, radius + 5 ) );
        retList.Add( diff + GetRoundPoint( to, radius + 10 ) );

        return retList.ToArray();
    }

    //--------------------------------------
    // 環上で座標取得
    private Vector3 GetRoundPoint( float angle, float radius ) {
        // Angle 0 maps to -z and 90 maps to -x, so larger angles run clockwise when seen from
        // above.
        angle = ( -angle - 90 ) * Mathf.Deg2Rad;
        return radius * ( new Vector3( Mathf.Cos( angle ), 0, Mathf.Sin( angle ) ) );
    }

    //--------------------------------------
    // 衝突を無効
    public override void OnCrash() {
        if ( isCrash ) return;
        isCrash = true;
        obstacleSpawner.OnCrash();
    }
}
