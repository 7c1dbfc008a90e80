/*
 * Forwards trigger contacts from colliders tagged Player to MapObj.OnHittedEnter, both on the
 * entering frame and on every physics step while the contact stays.
 */
using Dralavel;
using UnityEngine;

// ゴール。
public class GoalModel : MapModel {
    #region Monobehaviourライフサイクル関数

    //======================================================
    void OnTriggerEnter( Collider coll ) {
        if ( !coll.CompareTag( "Player" ) ) return;
        MapObj.OnHittedEnter( coll );
    }

    //======================================================
    void OnTriggerStay( Collider coll ) {
        if ( !coll.CompareTag( "Player" ) ) return;
        // The stay callback also calls OnHittedEnter, so that handler runs repeatedly while the
        // player remains inside.
        MapObj.OnHittedEnter( coll );
    }

    #endregion Monobehaviourライフサイクル関数
}
