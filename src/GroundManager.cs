/*
 * Creates side terrain pieces from pooled prefabs chosen by SideType and places each one at a
 * given position. Plain ground pieces alternate between two materials and two heights through a
 * shared stripe flag. For MapObjGround, a coroutine waits one frame and then fills rows of trees
 * to the left and right of the road. Random settings decide how many trees there are and what
 * sizes they get. A downward probe on the Floor layer keeps trees off other floors.
 */
using Dralavel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 地形の生成/消去。
public class GroundManager : SingletonMonoBehaviour<GroundManager> {
    #region Monobehaviourライフサイクル関数

    //--------------------------------------
    protected override void Awake() {
        base.Awake();
        SetParent( GameStructure.Type.Manager );
    }

    #endregion Monobehaviourライフサイクル関数

    // ストライプ模様
    private bool stripedPattern = false;

    //--------------------------------------
    // 地面を作る
    public BaseSide PutGround( BaseFloor baseFloor, Vector3 startPos, SideType sideType, bool putTrafficSignal = false ) {
        Vector3 cPos = startPos;

        // Only Ground, MapObjGround, Road and Train take this pitch as their local rotation;
        // River, Highway and HighRoundabout keep the prefab's rotation.
        float rotX = baseFloor.transform.eulerAngles.x;

        // ストライプパターンの場合の高さ調整
        float diffY = stripedPattern ? -1.95f : -1.9f;

        BaseSide ret = null;
        switch ( sideType ) {
            //----------
            case SideType.Ground: {
                ret = ObjectPutter.Instance.PutObject( SpawnerType.Ground ).GetComponent<BaseSide>();
                ret.transform.position = cPos;
                ret.transform.localRotation = Quaternion.Euler( Vector3.right * rotX );
                // Translate defaults to Space.Self, so this manager's up vector is applied along
                // the new piece's own rotated axes.
                ret.transform.Translate( transform.up * diffY );
                // UpdateColor reads the flag before it is toggled, so the material and diffY for
                // this piece come from the same flag value.
                UpdateColor( ret.transform );
                stripedPattern = !stripedPattern;
                break;
            }
            //----------
            case SideType.MapObjGround: {
                ret = ObjectPutter.Instance.PutObject( SpawnerType.Ground ).GetComponent<BaseSide>();
                ret.transform.position = cPos;
                ret.transform.localRotation = Quaternion.Euler( Vector3.right * rotX );
                ret.transform.Translate( transform.up * diffY );
                UpdateColor( ret.transform );
                stripedPattern = !stripedPattern;
                // The trees are spawned from startPos, the unshifted position, not from the
                // lowered ground piece.
                StartCoroutine( SpawnMapObj( baseFloor, startPos, putTrafficSignal ) );
                break;
            }
            //----------
            case SideType.River: {
                ret = ObjectPutter.Instance.PutObject( SpawnerType.Waterway ).GetComponent<BaseSide>();
                ret.transform.position = cPos;
                break;
            }
            //----------
            case SideType.Road: {
                ret = ObjectPutter.Instance.PutObject( SpawnerType.SideRoad ).GetComponent<BaseSide>();
                ret.transform.position = cPos;
                ret.transform.localRotation = Quaternion.Euler( Vector3.right * rotX );
                break;
            }
            //----------
            case SideType.Train: {
                ret = ObjectPutter.Instance.PutObject( SpawnerType.RailRoad ).GetComponent<BaseSide>();
                ret.transform.position = cPos;
                ret.transform.localRotation = Quaternion.Euler( Vector3.right * rotX );
                break;
            }
            //----------
            case SideType.Highway: {
                ret = ObjectPutter.Instance.PutObject( SpawnerType.HighwayRoad ).GetComponent<BaseSide>();
                ret.transform.position = cPos;
                break;
            }
            //----------
            case SideType.HighRoundabout: {
                ret = ObjectPutter.Instance.PutObject( SpawnerType.HighRoundabout ).GetComponent<BaseSide>();
                ret.transform.position = cPos;
                break;
            }
        }
        return ret;
    }

    //--------------------------------------
    // 地面のストライプ状の色
    protected void UpdateColor( Transform groundTrans ) {
        if ( stripedPattern )
            groundTrans.GetComponent<Renderer>().sharedMaterial = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.GroundColorMat;
        else
            groundTrans.GetComponent<Renderer>().sharedMaterial = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.GroundColorMat2;
    }

    #region マップオブジェクト生成

    //--------------------------------------
    // マップオブジェクト
    protected IEnumerator SpawnMapObj( BaseFloor targetFloor, Vector3 cPos, bool putTrafficSignal ) {
        // Waits one frame before placing anything.
        yield return null;
        // Int Random.Range excludes its maximum, and Put skips results outside 0..5. This gives
        // 10% dense rows (13 slots, sizes 0..2, none skipped), 25% sparse rows (13 slots, -3..2,
        // half skipped), 25% rows of large trees (10 slots, 3..8, half skipped) and 40% mixed rows
        // (10 slots, -2..7, 6 of 10 kept).
        float rate = Random.value;
        if ( rate < 0.1f ) {
            Put( targetFloor, cPos, 13, putTrafficSignal, () => { return Random.Range( 0, 3 ); } );
        }
        else if ( rate < 0.35f ) {
            Put( targetFloor, cPos, 13, putTrafficSignal, () => { return Random.Range( -3, 3 ); } );
        }
        else if ( rate < 0.6f ) {
            Put( targetFloor, cPos, 10, putTrafficSignal, () => { return Random.Range( 3, 9 ); } );
        }
        else {
            Put( targetFloor, cPos, 10, putTrafficSignal, () => { return Random.Range( -2, 8 ); } );
        }
    }

    //--------------------------------------
    // 横に生成
    private void PutMapObj( SpawnerType type, Vector3 spawnPos, float halfWidth ) {
        var mapObj = ObjectPutter.Instance.PutObject( type ).GetComponent<MapObject>();
        mapObj.MoveWorldPos( spawnPos );
        if ( type == SpawnerType.Tree )
            mapObj.GetComponent<Tree>().ShowTree( Random.Range( 0, 3 ) );
    }

    //--------------------------------------
    // 生成
    private void Put( BaseFloor targetFloor, Vector3 centerPos, int count, bool putTrafficSignal, System.Func<int> randomAct ) {
        // Distance from the centre to the first tree. For example, RoadWidth 4 gives 2.3.
        float targetWidth = targetFloor.RoadWidth * 0.5f + 0.3f;
        Vector3 cornPos = Vector3.up * -0.21f;

        Vector3 cPos = centerPos + cornPos;
        // With a signal, the right row starts after the signal at RoadWidth - 0.6 (3.4 for width
        // 4) instead of at targetWidth.
        if ( putTrafficSignal ) {
            PutMapObj( SpawnerType.TrafficSignal, cPos + Vector3.right * ( targetFloor.RoadWidth - 0.6f ), 0 );
            cPos.x += targetFloor.RoadWidth - 0.6f;
        }
        else {
            cPos.x += targetWidth;
        }
        for ( int cnt = 0; cnt < count; cnt++ ) {
            int rand = randomAct();
            // A skipped slot leaves a 1-unit gap on the right side; the left side uses 1.25.
            if ( rand < 0 || 6 <= rand ) {
                cPos.x += 1f;
                continue;
            }

            // Probes from 2 units above, downward 8 units, for Floor colliders. If one is hit, the
            // slot is dropped without moving cPos, so the next slot tests the same spot.
            if ( ObjectSearcher.HasObjectInBox( cPos + Vector3.up * 2f, Vector3.one * 0.1f, Vector3.down, 8, LayerMask.GetMask( "Floor" ) ) ) continue;
            var mapObj = ObjectPutter.Instance.PutObject( SpawnerType.Tree ).GetComponent<Tree>();
            mapObj.ShowTree( rand );
            // The cursor moves half the tree width before placement and half after, so trees sit
            // edge to edge. Widths 1 then 2 put centres at +0.5 and +2 from the start.
            cPos.x += mapObj.CurrentSize.x / 2;
            mapObj.MoveWorldPos( cPos );
            cPos.x += mapObj.CurrentSize.x / 2;
        }

        // The left row always starts at -targetWidth, whether or not a signal was placed on the
        // right.
        cPos = centerPos + cornPos;
        cPos.x -= targetWidth;

        for ( int cnt = 0; cnt < count; cnt++ ) {
            int rand = randomAct();
            if ( rand < 0 || 6 <= rand ) {
                cPos.x -= 1.25f;
                continue;
            }

            if ( ObjectSearcher.HasObjectInBox( cPos + Vector3.up * 2f, Vector3.one * 0.1f, Vector3.down, 8, LayerMask.GetMask( "Floor" ) ) ) continue;
            var mapObj = ObjectPutter.Instance.PutObject( SpawnerType.Tree ).GetComponent<Tree>();
            mapObj.ShowTree( rand );
            cPos.x -= mapObj.CurrentSize.x / 2;
            mapObj.MoveWorldPos( cPos );
            cPos.x -= mapObj.CurrentSize.x / 2;
        }
    }

    #endregion マップオブジェクト生成
}
