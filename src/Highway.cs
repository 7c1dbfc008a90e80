/*
 * Elevated road that runs alongside the highway. In Awake it gives the pillars the tree material.
 * On activation it uses its own random spawn interval and speed rate and places a ground piece
 * with trees at the floor's end.
 */
using System;
using Dralavel;
using UnityEngine;

// 高架。
// 高速道路に並行しているタイプ。
public class Highway : SideRoad {
    #region Monobehaviourライフサイクル関数

    //--------------------------------------
    [ SerializeField ] private Transform pillerParent = null;
    protected override void Awake() {
        base.Awake();

        UpdateState();
    }

    void UpdateState() {
        foreach ( Transform trans in pillerParent ) {
            trans.GetComponent<Renderer>().sharedMaterial = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
        }
    }

    #endregion Monobehaviourライフサイクル関数

    //--------------------------------------
    public override void Activate( BaseFloor floor, Func<float> spawnInterval ) {
        // The spawnInterval passed in is replaced by a random interval of 1 to 4.
        base.Activate( floor, () => UnityEngine.Random.Range( 1.0f, 4.0f ) );

        UpdateSpeedRate( UnityEngine.Random.Range( 2f, 2.5f ) );

        Dralavel.SingletonMonoBehaviour<GroundManager>.Instance.PutGround( floor, floor.EndPos, SideType.MapObjGround );
    }
}
