/*
 * Billiards road variant. It stretches the centre floor to the lane length and builds a flat
 * curved filler mesh for turns. The mesh runs between an outer and an inner quadratic Bézier edge,
 * is sampled at 21 points, and is placed at the outer corner of the previous floor.
 */
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class HorizontalRoad : BilliardsRoad {
    //--------------------------------------
    protected override void Place( LevelTable.Floor floorInfo ) {
        base.Place( floorInfo );
        Vector3 scale = centerFloor.transform.localScale;
        scale.z = laneLength;
        centerFloor.transform.localScale = scale;
    }

    //--------------------------------------
    // 高さ無しフィラー配置
    protected override void PutFiller( Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise ) {
        // An angle of 0 gives 1, 45 gives 0.6, and 90 or more gives 0.1. It scales how far the
        // mesh is pulled back behind the previous floor.
        float hRate = Mathf.Min( 1.1f - Mathf.Clamp01( Mathf.Abs( directAngle ) / 90f ), 1 );

        Transform trans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject( SpawnerType.MeshMaker );
        MeshMaker meshMaker = trans.GetComponent<MeshMaker>();
        trans.transform.position = Vector3.zero;
        meshMaker.UpdateDirect( isClockwise );

        float diffSpread = 2.4f;
        // The outer edge starts one road width to the side of the previous direction and ends one
        // road width to the side of the new direction. Both ends are pushed 2.4 units back or
        // forward.
        Vector3 bezierStart = Quaternion.Euler( 0, 90 * ( isClockwise ? -1 : 1 ), 0 ) * prevFloorForward * roadWidth - prevFloorForward * diffSpread;
        Vector3 bezierStartTangent = Quaternion.Euler( 0, 90 * ( isClockwise ? -1 : 1 ), 0 ) * forward * roadWidth + forward * diffSpread;

        Vector3 bezierEnd = -prevFloorForward * diffSpread;
        Vector3 bezierEndTangent = forward * diffSpread;

        Vector3 bezierCenterStart = Vector3.zero;

        Vector3 inOutDir = ( forward + prevFloorForward ).normalized;
        inOutDir.x *= -1;

        // The bow grows from 1 to 2 road widths with the sine of the angle.
        List<Vector3> bezierList = new List<Vector3>() { bezierStart, Vector3.Lerp( bezierStart, bezierStartTangent, 0.4f ) + inOutDir * roadWidth * Mathf.Lerp( 1, 2f, Mathf.Sin( Mathf.Abs( directAngle ) * Mathf.Deg2Rad ) ), bezierStartTangent };
        // The inner edge runs from behind the corner, through the origin, to ahead of it along the
        // new direction.
        List<Vector3> bezierListInvert = new List<Vector3>() { bezierEnd, bezierCenterStart, bezierEndTangent };

        Vector3 endForward = Forward;
        int loop = 20;
        List<MeshInfo> infoList = new List<MeshInfo>();
        for ( int cnt = 0; cnt <= loop; cnt++ ) {
            // Twenty steps give rates 0, 0.05 and so on up to 1.
            float rate = Mathf.Clamp01( (float)cnt / (float)loop );
            Vector3 outPos1 = DralavelMath.CalcBezierPos( bezierList, rate );
            Vector3 outPos2 = DralavelMath.CalcBezierPos( bezierListInvert, rate );

            Vector3 centerPos = Vector3.Lerp( outPos2, outPos1, 0.5f );
            // The two edge points swap with isClockwise, matching the direction set by
            // UpdateDirect.
            MeshInfo meshInfo = new MeshInfo( centerPos, isClockwise ? outPos2 : outPos1, isClockwise ? outPos1 : outPos2 );
            if ( cnt == loop ) meshInfo.SetDirect( endForward );

            // Each sample's direction is set once the next centre is known, pointing toward it;
            // the last sample uses Forward.
            if ( 0 < cnt ) infoList[ infoList.Count - 1 ].SetDirect( ( centerPos - infoList[ infoList.Count - 1 ].Pos ).normalized );
            infoList.Add( meshInfo );
        }

        // 線分
        meshMaker.MakeMesh( infoList, Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat, false );

        // 配置
        Vector3 borderLinePos = prevFloorPos + Quaternion.Euler( 0, 45 * ( isClockwise ? 1 : -1 ), 0 ) * prevFloorForward * ( roadWidth * 0.5f ) * Mathf.Sqrt( 2 ) + -prevFloorForward * 0.2f * hRate;
        trans.position = borderLinePos + Vector3.up * 0.03f;
        meshMakerList.Add( meshMaker );
    }
}
