using Dralavel;
using UnityEngine;

/// <summary>
/// Drives the player from floor to floor. A held touch speeds the car up to its top speed along the
/// current floor's heading, and a release brakes it to a stop. The car keeps to the surface found
/// under it on the "Floor" layer and falls where there is none. At the goal it brakes to a stop, and
/// a crash or a frame-out stops it dead.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class PlayerMover : ActorMover {
    [SerializeField] private float maxSpeed = 10f;
    [SerializeField] private float acceleration = 10f;
    [SerializeField] private float deceleration = 25f;

    // A surface up to StepUp above the car is driven onto, and one up to StepDown below is followed.
    // A floor side higher than StepUp stops the car.
    private const float StepUp = 1f;
    private const float StepDown = 0.5f;
    // Half the car's length: the surface is looked for under its front and back too.
    private const float HalfLength = 0.8f;

    /// <summary>
    /// True while the car runs at its top speed; near misses count only then.
    /// </summary>
    public static bool limiter = false;

    // Roundabouts hand the car to the waypoints by turning this off, and take it back on.
    [HideInInspector] public bool IsKinematic = true;
    [HideInInspector] public WayPointMover WayPointMover = new WayPointMover();

    private PlayerProvider provider;
    private PlayerModel playerModel;
    private Rigidbody rb;
    private int floorMask;

    private float speed;
    private float fallSpeed;
    private bool isHold;
    private bool isBrake;
    private bool isGrounded;
    private bool isFollowingWayPoint;
    private Vector3 wayPoint;

    public float CurrentSpeedRate => speed / maxSpeed;
    public BaseFloor CurrentFloor { get; private set; }
    /// <summary>
    /// Where the car last stood on a floor.
    /// </summary>
    public Vector3 LastGroundPos { get; private set; }

    void Awake() {
        rb = GetComponent<Rigidbody>();
        floorMask = LayerMask.GetMask("Floor");
    }

    public void Prepare() {
        provider = GetComponent<PlayerProvider>();
        playerModel = GetComponent<PlayerModel>();
        provider.onDeactivateAction += (opp, speedRate) => Deactivate();
        provider.onReactivateAction += Reactivate;
    }

    /// <summary>
    /// The car waits still for the stage; it is put on the stage's first floor once that exists.
    /// </summary>
    public override void Init() {
        speed = 0f;
        fallSpeed = 0f;
        isHold = false;
        isBrake = false;
        isGrounded = true;
        isFollowingWayPoint = false;
        IsKinematic = true;
        limiter = false;
        CurrentFloor = null;
        LastGroundPos = transform.position;
        rb.isKinematic = true;
        rb.useGravity = false;
    }

    public override void UpdateUpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime) {
        isHold = touchInfo == TouchInfo.Began || touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary;
    }

    /// <summary>
    /// The crash stops the car where it is. Its collider is off by then, so the body is left without
    /// gravity, free only for what hits it (a train throws it).
    /// </summary>
    protected override void Deactivate() {
        speed = 0f;
        isHold = false;
        isBrake = false;
        limiter = false;
        rb.isKinematic = false;
        rb.useGravity = false;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// A revived car stands still where it crashed, facing along the current floor.
    /// </summary>
    protected override void Reactivate() {
        speed = 0f;
        fallSpeed = 0f;
        isHold = false;
        isBrake = false;
        isGrounded = true;
        isFollowingWayPoint = false;
        rb.isKinematic = true;
        rb.useGravity = false;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.position = playerModel.PrevPos;
        transform.rotation = Quaternion.LookRotation(Flat(CurrentFloor.Forward, Vector3.forward));
        LastGroundPos = transform.position;
    }

    void FixedUpdate() {
        if (provider == null) return;
        if (CurrentFloor == null && !PutOnFirstFloor()) return;

        var state = provider.MyState;
        if (state != ActorState.State.Operational && state != ActorState.State.Goal) return;
        // At the goal the car brakes to a stop.
        if (state == ActorState.State.Goal) isHold = false;

        float deltaTime = Time.deltaTime;
        if (isGrounded) UpdateSpeed(deltaTime);
        UpdateFloor();
        Move(deltaTime);
    }

    bool PutOnFirstFloor() {
        var stageCreater = SingletonMonoBehaviour<StageManager>.Instance.GetComponent<StageCreater>();
        if (stageCreater == null || stageCreater.FirstFloor == null) return false;

        CurrentFloor = stageCreater.FirstFloor;
        Vector3 pos = CurrentFloor.MyWorldPos;
        float height;
        if (FindSurface(pos, Flat(CurrentFloor.Forward, Vector3.forward), StepDown, out height)) pos.y = height;
        transform.position = pos;
        transform.rotation = Quaternion.LookRotation(Flat(CurrentFloor.Forward, Vector3.forward));
        LastGroundPos = pos;
        CurrentFloor.Reached(transform);
        return true;
    }

    void UpdateSpeed(float deltaTime) {
        if (isHold) {
            if (isBrake) {
                isBrake = false;
                provider.OnEndBrake(true);
            }
            speed = Mathf.Min(speed + acceleration * deltaTime, maxSpeed);
        }
        else if (0f < speed) {
            if (!isBrake) {
                isBrake = true;
                provider.OnBrake(CurrentSpeedRate);
            }
            speed = Mathf.Max(speed - deceleration * deltaTime, 0f);
            if (speed <= 0f) {
                isBrake = false;
                provider.OnEndBrake(false);
            }
        }
        limiter = maxSpeed <= speed;
    }

    /// <summary>
    /// Steps on once the current floor is reached: the floor is passed, the next one reached, and
    /// the stage manager updates the progress and lays one more floor ahead.
    /// </summary>
    void UpdateFloor() {
        if (CurrentFloor.NextFloor == null) return;
        if (!CurrentFloor.IsReached(transform)) return;

        StepFloor();
    }

    void StepFloor() {
        var nextFloor = CurrentFloor.NextFloor;
        CurrentFloor.Passed();
        CurrentFloor = nextFloor;
        CurrentFloor.Reached(transform);

        var stageManager = SingletonMonoBehaviour<StageManager>.Instance;
        stageManager.UpdateCurrentProgress(CurrentFloor.FloorId);
        stageManager.CreateNextFloor();
    }

    /// <summary>
    /// Steps on to a floor further along the chain, passing the ones between.
    /// </summary>
    public void SkipFloor(BaseFloor floor) {
        for (var target = CurrentFloor; target != floor; target = target.NextFloor) {
            if (target == null) return;
        }
        while (CurrentFloor != floor) {
            StepFloor();
        }
    }

    void Move(float deltaTime) {
        Vector3 pos = transform.position;
        Vector3 forward;
        Vector3 step;
        if (IsKinematic) {
            isFollowingWayPoint = false;
            forward = CurrentFloor.UpdateForward(deltaTime, transform);
            step = Flat(forward, transform.forward) * speed * deltaTime;
        }
        else {
            step = GetWayPointStep(pos);
            if (step.sqrMagnitude < 1e-8f) step = Flat(transform.forward, Vector3.forward) * speed * deltaTime;
            forward = step;
        }
        Vector3 direction = Flat(forward, transform.forward);

        // The side of a floor too high to drive onto stops the car, and so does falling below the
        // floor it left: it drops straight down the gap.
        float length = step.magnitude;
        if (0f < length && Physics.Raycast(pos + Vector3.up * StepUp, direction, length, floorMask, QueryTriggerInteraction.Ignore)) {
            step = Vector3.zero;
        }
        if (!isGrounded && pos.y < LastGroundPos.y - StepUp) {
            step = Vector3.zero;
        }

        Vector3 nextPos = pos + step;
        float height;
        if (isGrounded) {
            if (FindSurface(nextPos, direction, StepDown, out height)) {
                // The climbing speed is kept, so the car leaves a ramp upward.
                fallSpeed = Mathf.Clamp((height - pos.y) / deltaTime, -speed, speed);
                nextPos.y = height;
            }
            else {
                isGrounded = false;
            }
        }
        if (!isGrounded) {
            fallSpeed += Physics.gravity.y * deltaTime;
            float y = pos.y + fallSpeed * deltaTime;
            Vector3 above = nextPos;
            above.y = pos.y;
            if (fallSpeed <= 0f && FindSurface(above, direction, pos.y - y, out height)) {
                nextPos.y = height;
                fallSpeed = 0f;
                isGrounded = true;
            }
            else {
                nextPos.y = y;
            }
        }
        if (isGrounded) LastGroundPos = nextPos;

        rb.MovePosition(nextPos);
        if (0.0001f < forward.sqrMagnitude) rb.MoveRotation(Quaternion.LookRotation(forward));
    }

    /// <summary>
    /// Follows the way points' own steps, drawn a little toward them where the car came in off the
    /// path.
    /// </summary>
    Vector3 GetWayPointStep(Vector3 pos) {
        if (!isFollowingWayPoint) {
            isFollowingWayPoint = true;
            wayPoint = WayPointMover.GetNextPoint(0f);
        }
        Vector3 prevPoint = wayPoint;
        wayPoint = WayPointMover.GetNextPoint(speed);
        Vector3 step = wayPoint - prevPoint;
        if (0f < speed) step += (wayPoint - pos) * 0.05f;
        step.y = 0f;
        return step;
    }

    /// <summary>
    /// The highest floor surface under the car's middle, front or back, searched from StepUp above
    /// pos down to depth below it, so a gap shorter than the car does not drop it.
    /// </summary>
    bool FindSurface(Vector3 pos, Vector3 direction, float depth, out float height) {
        bool isFound = false;
        height = float.MinValue;
        foreach (var offset in new[] { 0f, HalfLength, -HalfLength }) {
            RaycastHit hit;
            if (Physics.Raycast(pos + direction * offset + Vector3.up * StepUp, Vector3.down, out hit, StepUp + depth, floorMask, QueryTriggerInteraction.Ignore)) {
                height = Mathf.Max(height, hit.point.y);
                isFound = true;
            }
        }
        return isFound;
    }

    static Vector3 Flat(Vector3 direction, Vector3 fallback) {
        direction.y = 0f;
        if (direction.sqrMagnitude < 1e-8f) {
            fallback.y = 0f;
            return fallback.normalized;
        }
        return direction.normalized;
    }
}
