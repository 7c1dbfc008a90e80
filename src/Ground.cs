/*
 * Side terrain that reacts to a collision with a Player object only while that player is
 * Operational. It then reports a wall crash to the player and turns off camera tracking.
 */
using UnityEngine;

// 地形の動きをコントロールするクラス。
public class Ground : BaseSide {
    #region Monobehaviourライフサイクル関数

    //--------------------------------------
    // 通常の壁との衝突
    void OnCollisionEnter( Collision coll ) {
        // Logs every collision, including ones with objects not tagged Player.
        Debug.Log( "coll:" + coll.transform.name );
        if ( !coll.transform.CompareTag( "Player" ) ) return;
        // A player that is not Operational, for example one that has already crashed, passes
        // through without a second crash.
        if ( coll.transform.GetComponent<PlayerProvider>().MyState != Dralavel.ActorState.State.Operational ) return;
        coll.transform.GetComponent<PlayerProvider>().OnCrashedWall();

        Dralavel.SingletonMonoBehaviour<Dralavel.CameraProvider>.Instance.UpdateIsTracking( false );
    }

    #endregion Monobehaviourライフサイクル関数
}
