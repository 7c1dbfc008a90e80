/*
 * Coordinates the player's sibling components: Awake caches them, then Prepare and Init call each
 * one in a fixed order, and most gameplay happenings are passed on as events that those components
 * subscribe to. Obstacle hits, wall crashes, submersion and leaving the frame set a failure type
 * on the continue panel, drop power-up mode and deactivate the player; wall and submerged cases
 * also schedule game over half a second later. Update probes the floor every frame and, through a
 * 0.2 s delayed coroutine, decides when a jump begins or a landing happens. This class only reads
 * the mode; PowerUp and BecomeNormal just raise events.
 */
using System;
using System.Collections;
using System.Linq;
using Dralavel;
using UnityEngine;

/// <summary>
/// PlayerCollider has no RequireComponent entry, yet Prepare and Init call it, so the object must
/// carry one.
/// </summary>
[RequireComponent(typeof(PlayerState))]
[RequireComponent(typeof(PlayerModel))]
[RequireComponent(typeof(PlayerMover))]
[RequireComponent(typeof(PlayerEffect))]
[RequireComponent(typeof(PlayerTail))]
[RequireComponent(typeof(PlayerOperationObserver))]
public class PlayerProvider : ActorProvider {
    PlayerState      playerState;
    PlayerModel      playerModel;
    PlayerMover      playerMover;
    PlayerEffect     playerEffect;
    PlayerTail       playerTail;
    PlayerCollider   playerCollider;

    /// <summary>
    /// Floor contact from the previous Update; together with prevIsAir it lets Update skip frames
    /// where nothing changed.
    /// </summary>
    bool prevState = false;
    bool prevIsAir = false;
    /// <summary>
    /// Pending delayed jump; Jump restarts it, and Land or renewed floor contact stops it.
    /// </summary>
    Coroutine jumpCor = null;
    /// <summary>
    /// Holds one delayed action at a time; a newer DoAfterAction cancels the older one.
    /// </summary>
    Coroutine afterActionCor = null;

    public ActorState.State MyState => playerState.MyState;
    public PlayerState.Mode MyMode  => playerState.MyMode;
    public CarSkin MyCarSkin => playerModel.MyCarSkin;
    public Vector3 MyWorldPos => transform.position;
    public float CurrentSpeedRate => playerMover.CurrentSpeedRate;
    public BaseFloor CurrentFloor => playerMover.CurrentFloor;
    /// <summary>
    /// Becomes true only after 0.2 s without floor contact, and false on Land or Activate.
    /// </summary>
    public bool IsAir { get; private set; } = false;

    public event Action onBlowUpAction;

    void Awake() {
        playerState    = GetComponent<PlayerState>();
        playerModel    = GetComponent<PlayerModel>();
        playerMover    = GetComponent<PlayerMover>();
        playerEffect   = GetComponent<PlayerEffect>();
        playerTail     = GetComponent<PlayerTail>();

        playerCollider = GetComponent<PlayerCollider>();
    }

    /// <summary>
    /// Must run after Awake and before these events fire, since PlayerTail subscribes to them in
    /// its Prepare; calling it twice would subscribe OnGoal twice.
    /// </summary>
    public void Prepare() {
        var playerObserver = GetComponent<PlayerOperationObserver>();
        playerObserver.Init(this, AdaptRatio.Width);

        playerState.Prepare();
        playerModel.Prepare();
        playerMover.Prepare();
        playerEffect.Prepare();
        playerTail.Prepare();

        playerCollider.Prepare();

        GameManager.Instance.OnGoal += OnGoal;
    }

    public override void Init() {
        base.Init();

        playerState.Init();
        playerModel.Init();
        playerMover.Init();
        playerEffect.Init();
        playerTail.Init();

        playerCollider.Init();
    }

    public event Action onActivateAction;
    public override void Activate() {
        onActivateAction?.Invoke();

        IsAir = false;
    }

    public event Action<Obstacle, float> onDeactivateAction;
    /// <summary>
    /// oppObstacle is null when the cause was not an obstacle; listeners get the speed rate at that
    /// moment.
    /// </summary>
    void Deactivate(Obstacle oppObstacle) {
        playerModel.Deactivate(oppObstacle, CurrentSpeedRate);
        onDeactivateAction?.Invoke(oppObstacle, CurrentSpeedRate);
    }
    /// <summary>
    /// Routes into the obstacle version with null, so listeners such as PlayerTail skip
    /// obstacle-specific work.
    /// </summary>
    protected override void Deactivate() {
        Deactivate(null);
    }

    public event Action onReactivateAction;
    public override void Reactivate() {
        // Deactivates the map object of every Obstacle-layer hit in a sphere query around the
        // previous position (extent 5 per axis), so the player does not reappear inside one; each
        // hit needs a MapModel.
        foreach(var obj in ObjectSearcher.GetObject(ObjectSearcher.Form.Sphere, playerModel.PrevPos, Vector3.one * 5.0f, LayerMask.GetMask("Obstacle")).Select(n => n.GetComponent<MapModel>().MapObj).ToArray()) {
            obj.Deactivate();
        }
        if(MyMode == PlayerState.Mode.PowerUp) {
            BecomeNormal();
        }

        // With no onReactivateAction subscribers, playerState.Reactivate is skipped as well.
        if(onReactivateAction.IsNullOrEmpty()) return;
        onReactivateAction.Invoke();
        playerState.Reactivate();
    }

    public event Action onGoalAction;
    void OnGoal() {
        onGoalAction?.Invoke();
    }

    public override void OnCollideEnter(Transform coll) {
        if(MyState == ActorState.State.Pause) return;

        if(coll.CompareTag("Obstacle")) {
            OnCollide(coll.GetComponent<Obstacle>());
        }
    }

    /// <summary>
    /// In Normal mode the hit ends the run; in PowerUp mode it only costs the power-up, and the
    /// obstacle is not told.
    /// </summary>
    void OnCollide(Obstacle oppObstacle) {
        if(MyMode == PlayerState.Mode.Normal) {
            // Sets the crash failure type before deactivation listeners run.
            CrashedObstacle();
            Deactivate(oppObstacle);
            oppObstacle.OnCrashToPlayer(transform);
        }
        else if(MyMode == PlayerState.Mode.PowerUp) {
            onBlowUpAction?.Invoke();
            BecomeNormal();
        }
    }

    public override void UpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime) {
        playerMover.UpdateUpdateOperationState(touchInfo, normalizedDistanceToDrag, normalizedDistanceToPrevTapPos, touchTime);
    }

    void Update() {
        if(MyState == ActorState.State.Pause) return;

        Vector3 pos = MyWorldPos + Vector3.up;
        Vector3 halfExtent = Vector3.one * 0.5f;
        // Two sphere casts, 0.37 behind and ahead of a point one unit above the player, each
        // reaching 0.72 down on the Floor layer; either hit means on floor.
        bool isOnFloor = (ObjectSearcher.RaycastHit(ObjectSearcher.Form.Sphere, pos + Vector3.back * 0.37f,    halfExtent, Vector3.down, 0.72f, LayerMask.GetMask("Floor")) != null)
                      || (ObjectSearcher.RaycastHit(ObjectSearcher.Form.Sphere, pos + Vector3.forward * 0.37f, halfExtent, Vector3.down, 0.72f, LayerMask.GetMask("Floor")) != null);

        // IsAir changing inside the coroutine also counts, so Update runs its branches again in
        // that frame.
        if(prevState == isOnFloor && prevIsAir == IsAir) return;

        prevState = isOnFloor;
        prevIsAir = IsAir;

        // Example: floor lost while grounded starts Jump; 0.2 s later IsAir is true with no floor
        // and no branch matches; the next floor hit then calls Land.
        if(IsAir && isOnFloor) {
            Land();
        }
        else if(!IsAir && !isOnFloor) {
            Jump();
        }
        else if(isOnFloor && jumpCor != null) {
            // Back on the floor within 0.2 s: the pending jump is dropped.
            StopCoroutine(jumpCor);
        }
    }

    public event Action onJumpAction;
    /// <summary>
    /// Restarting means the 0.2 s always counts from the latest loss of floor.
    /// </summary>
    void Jump() {
        if(jumpCor != null) StopCoroutine(jumpCor);
        jumpCor = StartCoroutine(OnJump());
    }

    /// <summary>
    /// If the floor is found again within the 0.2 s, this coroutine is stopped and IsAir never becomes true.
    /// </summary>
    IEnumerator OnJump() {
        // The timer grows after each yielded frame, so the loop ends once accumulated deltaTime
        // reaches 0.2 s, about 12 frames at 60 fps.
        float timer = 0.0f;
        float duration = 0.2f;
        float progress = 0.0f;
        while(progress < 1.0f) {
            yield return null;
            timer += Time.deltaTime;
            progress = Mathf.Clamp01(timer / duration);
        }

        // If paused when the delay ends, IsAir stays false and no jump event fires.
        if(MyState == ActorState.State.Pause) yield break;

        IsAir = true;
        onJumpAction?.Invoke();
    }

    public event Action onLandAction;
    void Land() {
        IsAir = false;

        if(jumpCor != null) StopCoroutine(jumpCor);

        onLandAction?.Invoke();
    }

    public event Action onPowerUpAction;
    /// <summary>
    /// Does nothing when already powered up; raising the event is its only effect.
    /// </summary>
    public void PowerUp() {
        if(playerState.MyMode == PlayerState.Mode.PowerUp) return;

        onPowerUpAction?.Invoke();
    }

    public event Action onBecomeNormalAction;
    public void BecomeNormal() {
        if(playerState.MyMode == PlayerState.Mode.Normal) return;

        onBecomeNormalAction?.Invoke();
    }

    /// <summary>
    /// A second call within the wait replaces the first, so only the latest callback runs.
    /// </summary>
    public void DoAfterAction(float duration, Action onAction) {
        if(afterActionCor != null) StopCoroutine(afterActionCor);
        afterActionCor = StartCoroutine(AfterAction(duration, onAction));
    }
    /// <summary>
    /// onAction is invoked without a null check, so callers must pass one.
    /// </summary>
    IEnumerator AfterAction(float duration, Action onAction) {
        yield return new WaitForSeconds(duration);

        onAction.Invoke();
    }

    public event Action<float> onBrakeAction;
    public void OnBrake(float speedRate) {
        onBrakeAction?.Invoke(speedRate);
    }

    public event Action<bool> onEndBrakeAction;
    public void OnEndBrake(bool isMove) {
        onEndBrakeAction?.Invoke(isMove);
    }

    public event Action onCrashedWallAction;
    /// <summary>
    /// Order: event, drop power-up, deactivate with no obstacle, then after 0.5 s set the failure
    /// type and call GameOver.
    /// </summary>
    public void OnCrashedWall() {
        if(MyState == ActorState.State.Pause) return;

        onCrashedWallAction?.Invoke();
        if(MyMode == PlayerState.Mode.PowerUp) {
            BecomeNormal();
        }
        Deactivate();
        Action _onComplete = () => {
            var manager = SingletonMonoBehaviour<DralavelAdManager>.Instance;
            SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = manager.GetSubmergedKey;
            SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        };
        DoAfterAction(0.5f, _onComplete);
    }

    public event Action onCrashedObstacleAction;
    void CrashedObstacle() {
        // With no subscribers the failure type is not set either.
        if(onCrashedObstacleAction.IsNullOrEmpty()) return;
        onCrashedObstacleAction.Invoke();
        var manager = SingletonMonoBehaviour<DralavelAdManager>.Instance;
        SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = manager.GetCrashKey;
    }

    public event Action onSubmergedAction;
    /// <summary>
    /// Same sequence as OnCrashedWall, started by a different event.
    /// </summary>
    public void OnSubmerged() {
        if(MyState == ActorState.State.Pause) return;

        onSubmergedAction?.Invoke();
        if(MyMode == PlayerState.Mode.PowerUp) {
            BecomeNormal();
        }
        Deactivate();
        Action _onComplete = () => {
            var manager = SingletonMonoBehaviour<DralavelAdManager>.Instance;
            SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = manager.GetSubmergedKey;
            SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        };
        DoAfterAction(0.5f, _onComplete);
    }

    /// <summary>
    /// Sets the failure type at once and schedules no GameOver.
    /// </summary>
    public void OnFrameOut() {
        if(MyState == ActorState.State.Pause) return;

        if(MyMode == PlayerState.Mode.PowerUp) {
            BecomeNormal();
        }
        playerModel.OnFrameOut();
        var manager = SingletonMonoBehaviour<DralavelAdManager>.Instance;
        SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = manager.GetFrameOutKey; 
        Deactivate();
    }
}
