/*
 * Plays the player car's visual, audio, camera and vibration feedback in response to gameplay
 * actions raised by a PlayerProvider on the same GameObject. Prepare wires the private handlers
 * onto the provider's actions, so it must run before those actions fire; Init does nothing.
 * PowerUp and BecomeNormal switch the front light, the camera zoom and the speedy effect as a
 * pair. The brake sound starts on braking and stops on brake end or deactivation, and the jump and
 * land handlers share a timer to choose vibration strength.
 */
using System.Linq;
using UnityEngine;
using Dralavel;

public class PlayerEffect : Dralavel.ActorEffect
{
    /// <summary>
    /// エフェクト生成範囲
    /// </summary>
    [SerializeField]
    [Range(0.1f, 20f)]
    private float explodeRange = 5f;
    /// <summary>
    /// 爆発エフェクト
    /// </summary>
    [SerializeField]
    private BaseEffect explodeEffect;
    /// <summary>
    /// バリアエフェクト
    /// </summary>
    [SerializeField]
    private BaseEffect barrierEffect;
    /// <summary>
    /// クラッシュエフェクト
    /// </summary>
    [SerializeField]
    private BaseEffect crashEffect;
    /// <summary>
    /// スピーディーエフェクト
    /// </summary>
    [SerializeField]
    private BaseEffect speedyEffect;
    /// <summary>
    /// 褒められエフェクト
    /// </summary>
    [SerializeField]
    private BaseEffect praiseEffect;
    /// <summary>
    /// 衝撃サウンド
    /// </summary>
    [SerializeField]
    private AudioClip impactSound;
    /// <summary>
    /// ブレーキサウンド
    /// </summary>
    [SerializeField]
    private AudioClip brakeSound;
    /// <summary>
    /// クラッシュサウンド
    /// </summary>
    [SerializeField]
    private AudioClip crashSound;
    /// <summary>
    /// ゴールサウンド
    /// </summary>
    [SerializeField]
    private AudioClip goalSound;
    /// <summary>
    /// 明るさの変更対象
    /// </summary>
    [SerializeField]
    private Light frontlight;
    /// <summary>
    /// プレイヤー情報を提供するプロバイダ
    /// </summary>
    private PlayerProvider provider;
    /// <summary>
    /// ジャンプ時間の計測用タイマー
    /// </summary>
    float timer;

    /// <summary>
    /// Subscribes with += and never unsubscribes, so calling Prepare more than once runs every
    /// handler once per call.
    /// </summary>
    public void Prepare()
    {
        provider = GetComponent<PlayerProvider>();
        provider.onBrakeAction += OnBrake;
        provider.onEndBrakeAction += OnEndBrake;
        provider.onBecomeNormalAction += BecomeNormal;
        provider.onPowerUpAction += PowerUp;
        provider.onDeactivateAction += Deactivate;
        provider.onGoalAction += OnGoal;
        provider.onReactivateAction += Reactivate;
        provider.onBlowUpAction += PlayBlowUpEffect;
        provider.onCrashedWallAction += OnCrashedWall;
        provider.onCrashedObstacleAction += OnCrashedObstacle;
        provider.onJumpAction += OnJump;
        provider.onLandAction += OnLand;
    }

    public override void Init() { }

    private void Deactivate(Obstacle opp, float speedRate)
    {
        // Stops the brake sound by clip name; the obstacle and speed-rate arguments are not used.
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(SoundType.SE, brakeSound.name);
    }

    private void Reactivate()
    {
        ShowBarrier();
    }

    /// <summary>
    /// 爆発エフェクトのアニメーション
    /// </summary>
    private void PlayBlowUpEffect()
    {
        var origin = this.transform.position;
        // Half of explodeRange on each axis is passed as the search extent, so the default 5 gives
        // (2.5, 2.5, 2.5).
        var range = Vector3.one * explodeRange / 2;
        const string OBSTACLE = "Obstacle";
        var layer = LayerMask.GetMask(OBSTACLE);
        var colliders = ObjectSearcher.GetObject(ObjectSearcher.Form.Sphere, origin, range, layer);
        // Every collider found on the Obstacle layer is expected to carry a MapModel, and each
        // one's MapObj has Lanch called before the effect, vibration and sound play.
        var lancedObj = colliders.Select(n => n.GetComponent<MapModel>().MapObj).ToArray();
        foreach (var item in lancedObj)
        {
            item.Lanch();
        }
        explodeEffect.Play();

        SingletonMonoBehaviour<DralavelVibration>.Instance.SuccessVibrate();
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, impactSound);
    }

    /// <summary>
    /// バリアエフェクトのアニメーション
    /// </summary>
    private void ShowBarrier()
    {
        barrierEffect.PlayEffect(this.transform.position);
    }

    /// <summary>
    /// 通常状態になるときの処理
    /// </summary>
    private void BecomeNormal()
    {
        // Restores the light to spot angle 40 and intensity 10, the values that PowerUp raises to
        // 50 and 20.
        frontlight.spotAngle = 40f;
        frontlight.intensity = 10f;

        // The zoom-in started by PowerUp is stopped before the zoom-out plays.
        SingletonMonoBehaviour<CameraProvider>.Instance.StopAction(CameraFunctionType.ZOOM_IN);
        SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.ZOOM_OUT, new float[] { 0.25f, 45 });

        speedyEffect.Stop();
    }

    /// <summary>
    /// パワーアップ時の処理
    /// </summary>
    private void PowerUp()
    {
        //フロントライトが眩しい
        frontlight.spotAngle = 50f;
        frontlight.intensity = 20f;

        //カメラを少し引かせる
        SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.ZOOM_IN, new float[] { 0.25f, 50 });

        // The speedy effect keeps running until BecomeNormal stops it.
        speedyEffect.Play();

    }

    /// <summary>
    /// ブレーキ時
    /// </summary>
    private void OnBrake(float speedRate)
    {
        // No brake sound plays once the player is in the Goal state; speedRate is not used.
        if ( provider.MyState != ActorState.State.Goal )
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, brakeSound);

        }

    }

    /// <summary>
    /// ブレーキを解除したとき
    /// </summary>
    private void OnEndBrake(bool isMove)
    {
        // Stops by clip name, matching the sound started in OnBrake; isMove is not used.
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(SoundType.SE, brakeSound.name);
    }

    /// <summary>
    /// 壁にぶつかったとき
    /// </summary>
    private void OnCrashedWall()
    {
        // The crash effect is tinted with the current car skin's theme colour, looked up on each
        // crash.
        var theme = GetComponent <PlayerProvider>().MyCarSkin.ThemaColor;
        crashEffect.PlayEffect(theme);
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, crashSound);
        // Only wall crashes shake the camera; obstacle crashes play the same effect and sound
        // without the shake.
        SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, new float[] { 0.6f, 0.3f });
    }

    /// <summary>
    /// 障害物にぶつかったとき
    /// </summary>
    private void OnCrashedObstacle()
    {
        var theme = GetComponent<PlayerProvider>().MyCarSkin.ThemaColor;
        crashEffect.PlayEffect(theme);
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, crashSound);
    }

    /// <summary>
    /// ゴールしたとき
    /// </summary>
    private void OnGoal()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, goalSound);
    }

    /// <summary>
    /// ジャンプ開始時
    /// </summary>
    private void OnJump()
    {
        // Records the jump start in game time for OnLand.
        timer = Time.time;
    }

    /// <summary>
    /// 着地時
    /// </summary>
    private void OnLand()
    {
        var diff = Time.time - timer;
        
        // Airtime over 2 seconds gives a medium vibration, otherwise a light one. For example, a
        // jump at 10.0 landing at 12.5 gives 2.5 and a medium vibration, while exactly 2.0 gives a
        // light one.
        if (2f < diff)
        {
            SingletonMonoBehaviour<DralavelVibration>.Instance.MediumVibrate();
        } else
        {
            SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();
        }
        
    }

    public void OnPraise()
    {
        // Fetches a praise effect object from ObjectPutter and plays it 4 units ahead of the car
        // along its forward direction.
        var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.PraiseEffect);
        obj.GetComponent<BaseEffect>().PlayEffect(transform.position + transform.forward * 4);
    }
}
