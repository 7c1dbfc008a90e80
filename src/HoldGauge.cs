/*
 * On-screen hold gauge that follows the player. While it is active and the player is not in the
 * air, holding a touch fills it and releasing drains it. Reaching the top calls PowerUp, and
 * falling to the bottom calls BecomeNormal. Player events switch it on (blow-up, reactivate),
 * switch it off and empty it (deactivate, goal), or move it under the player (activate).
 */
using Dralavel;
using UnityEngine;

// ホールドのゲージ。
public class HoldGauge : GaugeParts {
    #region フィールド変数

    //--------------------------------------
    [ SerializeField ] [ Range( 1, 10 ) ] private int smooth = 8;               // 位置追従の速度
    [ SerializeField ] [ Range( 0.1f, 5 ) ] private float progressSpeed = 1.0f; // ゲージ上昇の速度

    private PlayerProvider playerProvider;                                      // プレイヤー
    private bool isActive = false;                                              // アクティブ状態か

    #endregion フィールド変数

    #region Monobehaviourライフサイクル関数

    //--------------------------------------
    protected override void Awake() {
        base.Awake();

        minValue = 0.1f;        // ゲージ初期状態の制限
        maxValue = 0.9f;        // ハイドロフォイルに変身する状態の値

        // Needs a PlayerProvider in the scene at Awake time; otherwise the subscriptions below
        // fail.
        playerProvider = (PlayerProvider)FindObjectOfType( typeof( PlayerProvider ) );
        playerProvider.onBlowUpAction += Lanch;
        playerProvider.onDeactivateAction += Reset;
        playerProvider.onReactivateAction += Lanch;
        playerProvider.onGoalAction += Reset;
        playerProvider.onActivateAction += OnStart;
    }

    //--------------------------------------
    void OnStart() {
        // Places the gauge 100 screen units below the player's screen position.
        Vector3 rectPos = Dralavel.SingletonMonoBehaviour<Dralavel.CameraProvider>.Instance.GetScreenPos( playerProvider.MyWorldPos );
        rectPos.y = rectPos.y - 100;

        MovePosition( rectPos );
    }

    //--------------------------------------
    protected override void OnActivate() {
        base.OnActivate();
        Lanch();
    }

    //--------------------------------------
    void Lanch() {
        // Reset first, so a relaunch always starts from an empty gauge with any running fill
        // coroutine stopped.
        Reset();
        isActive = true;
    }

    //--------------------------------------
    void Reset( Obstacle opp, float speedRate ) {
        Reset();
    }

    //--------------------------------------
    void Reset() {
        isActive = false;

        if ( fillCor != null ) StopCoroutine( fillCor );
        ResetFillAmount();
    }

    //--------------------------------------
    protected override void OnDeactivate() {
        base.OnDeactivate();
        isActive = false;
    }

    //--------------------------------------
    void Update() {
        if ( !isActive ) return;

        SyncPos();

        TouchInfo tInfo = TapUtility.GetTouchInfo();
        float airRate = 1;
        // In the air the gauge neither fills nor drains, but it still follows the player.
        if ( playerProvider.IsAir ) {
            return;
        }
        else if ( tInfo == TouchInfo.Stationary || tInfo == TouchInfo.Moved ) {
            ProgressGauge( airRate );
        }
        else {
            DecreaseGauge( airRate );
        }
    }

    // 座標同期
    void SyncPos() {
        Vector3 pos = playerProvider.MyWorldPos;
        pos.z -= 1.7f;
        // Moves part of the way toward the target each frame. With smooth 8 at 60 frames per
        // second, it covers about 13% of the gap per frame.
        rectTrans.position = Vector3.Lerp(
            rectTrans.position,
            RectTransformUtility.WorldToScreenPoint( Camera.main, pos ),
            Time.deltaTime * smooth );
    }
    #endregion Monobehaviourライフサイクル関数

    #region プライベート関数

    //--------------------------------------
    // ゲージ進捗
    void ProgressGauge( float rate ) {
        if ( fillArea.FillAmount == maxValue ) return;

        // At progressSpeed 1, a hold takes 0.8 seconds to go from 0.1 to 0.9.
        float value = Mathf.Clamp( fillArea.FillAmount + progressSpeed * Time.deltaTime * rate, minValue, maxValue );

        UpdateFillAmount( value );

        // PowerUp is called when the clamped value reaches maxValue.
        if ( maxValue <= value ) playerProvider.PowerUp();
    }

    //--------------------------------------
    // ゲージ減少
    void DecreaseGauge( float airRate ) {
        if ( fillArea.FillAmount == minValue ) return;

        float diffValue = 1.8f;
        // A full gauge empties in about 0.44 seconds normally and 0.32 seconds in PowerUp mode, at
        // progressSpeed 1.
        if ( playerProvider.MyMode == PlayerState.Mode.PowerUp ) diffValue = 2.5f;
        float value = Mathf.Clamp( fillArea.FillAmount - progressSpeed * diffValue * Time.deltaTime * airRate, minValue, maxValue );

        UpdateFillAmount( value );

        if ( value <= minValue ) playerProvider.BecomeNormal();
    }

    #endregion プライベート関数
}
