/*
 * A pooled moving vehicle. Init ties it to a floor and sets its speed and travel limit, and
 * FixedUpdate then drives it straight ahead or along waypoints and deactivates it once the limit
 * is passed. Hitting the player or another obstacle crashes it once: it stops, tells its floor,
 * shakes the camera and is knocked over by physics, and its model moves to the CrashedObstacle
 * layer. Lanch and OnCrashBarrier instead lift it away and explode it.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Obstacle : MapObject
{
    [SerializeField] [Range(0, 100)] private int speed = default;
    [HideInInspector] public bool IsKinematic = true;
    private float currentSpeed = default;
    [HideInInspector] public WayPointMover WayPointMover = new WayPointMover();
    protected Rigidbody rb = default;
    private float movingDistance = default;
    private float maxDistance = default;
    private BaseFloor myFloor = default;
    public int MyTotalFloorId => myFloor.TotalFloorId;
    [SerializeField, ReadOnly] protected bool canMove = default;
    private BaseEffect explosionEffect = default;
    protected MapModel mapModel = default;

    protected override void Awake()
    {
        base.Awake();
        rb = GetComponentInChildren<Rigidbody>();
        explosionEffect = GetComponentInChildren<BaseEffect>();
        mapModel = GetComponentInChildren<MapModel>();
    }

    protected override void OnActivate()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = true;
        canMove = true;
        if (mapModel != null) mapModel.Show();
    }
    protected override void OnDeactivate() => canMove = false;

    public void Init(BaseFloor floor, float distance, float speedRate)
    {
        myFloor = floor;
        movingDistance = 0;
        maxDistance = distance;
        // A crash left the model on the CrashedObstacle layer, so it is reset to Obstacle before
        // IsCrash is cleared when the object is reused.
        if (IsCrash) mapModel.gameObject.layer = LayerMask.NameToLayer("Obstacle");
        IsCrash = false;
        IsKinematic = true;
        currentSpeed = speed * speedRate;
        var rot = floor.transform.localEulerAngles;
        // Tilts the obstacle about its own right axis by the floor's local x angle so it lies
        // along a sloped floor.
        UpdateWorldRotation(transform.eulerAngles + transform.InverseTransformDirection(Vector3.right) * rot.x);
    }

    private void FixedUpdate()
    {
        if (canMove == false) return;
        if (IsKinematic) Move();
        else NonKinematicMove();
        // Only Move adds to movingDistance, so the limit counts straight driving alone.
        if (maxDistance < movingDistance) Deactivate();
    }

    private void Move()
    {
        var deltaDistance = currentSpeed * Time.deltaTime;
        rb.MovePosition(transform.position + transform.forward * deltaDistance);
        movingDistance += deltaDistance;
    }

    private void NonKinematicMove()
    {
        var nextPoint = WayPointMover.GetNextPoint(currentSpeed);
        nextPoint.y = transform.position.y;
        // Eases toward the waypoint, covering 3 × deltaTime of the gap per step; e.g. at 0.02 s it
        // moves 6% of the way.
        nextPoint = Vector3.Lerp(transform.position, nextPoint, Time.deltaTime * 3);
        var toVec = nextPoint - transform.position;
        // Turns about the y axis toward the direction of travel, using its XZ heading.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Vector3.up * GetAngleXZ(toVec)), Time.deltaTime * 15);
        rb.MovePosition(nextPoint);
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("Player") || coll.gameObject.CompareTag("Obstacle")) Crash(coll.transform);
    }

    public bool IsCrash
    {
        get; private set;
    }
    private void Crash(Transform opp)
    {
        // This guard makes sure the floor is told and the obstacle is rolled only once per use.
        if (IsCrash) return;
        IsCrash = true;
        Stop(opp);
        myFloor.OnCrash();
        CameraProvider.Instance.PlayAction(CameraFunctionType.SHAKE, 0.2f, 0.1f);
        Roll(opp);
        mapModel.gameObject.layer = LayerMask.NameToLayer("CrashedObstacle");
    }


    protected virtual void Stop(Transform oppTrans)
    {
        canMove = false;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = false;
    }

    public virtual void OnCrashToPlayer(Transform playerTrans)
    {
        CameraProvider.Instance.PlayAction(CameraFunctionType.SHAKE, 1f, 0.2f);
        DralavelVibration.Instance.HeavyVibrate();
        GameManager.Instance.GameOver();
        Roll(playerTrans);
    }

    public virtual void Roll(Transform playerTrans)
    {
        rb.isKinematic = false;
        rb.useGravity = true;
        var hitVec = (playerTrans.forward + transform.forward).normalized;
        var hitVecVertical = Quaternion.Euler(0f, 90f, 0) * hitVec;
        // The push scales with currentSpeed / speed, which equals the speedRate passed to Init;
        // e.g. a speedRate of 1.5 gives an impulse of 6.
        rb.AddForce(hitVec * 4 * (currentSpeed / speed), ForceMode.Impulse);
        // The spin axis is hitVec turned 90 degrees about y, a horizontal axis at right angles to
        // the hit direction.
        rb.AddTorque((hitVecVertical * 10 * Mathf.PI), ForceMode.Impulse);
    }

    public override void Lanch()
    {
        Stop(null);
        // Jumps 5 units along world forward and 4 up in 0.3 s, then scores 10 × the shown level
        // and explodes.
        var targetPos = transform.position + Vector3.forward * 5 + Vector3.up * 4;
        transform.Rotate(Vector3.right * 40, Space.World);
        mapModel.UpdateCollisionEnable(false);
        MoveWorldPos(targetPos, 0.3f, () =>
         {
             ScoreManager.Instance.Increase(10 * LevelManager.Instance.ShownCurrentLevel, MyWorldPos, string.Empty);
             StartCoroutine(Explode());
         });
    }

    public virtual void OnCrashBarrier(Vector3 centerPos)
    {
        Stop(null);
        // Flies 2 units away from the barrier center and 4 up, with its up axis facing the
        // direction of travel.
        var baseDir = (transform.position - centerPos).normalized;
        var targetPos = transform.position + baseDir * 2 + Vector3.up * 4;
        transform.up = (targetPos - transform.position).normalized;
        mapModel.UpdateCollisionEnable(false);
        MoveWorldPos(targetPos, 0.2f, () =>
         {
             StartCoroutine(Explode());
         });
    }

    private IEnumerator Explode()
    {
        mapModel.Hide();
        // Hides the model, emits 60 particles and deactivates one second later.
        explosionEffect.Emit(60);
        yield return new WaitForSeconds(1f);
        Deactivate();
    }

    /// <summary>
    /// Heading in degrees measured from +z toward +x; e.g. (1,0,0) gives 90.
    /// </summary>
    public float GetAngleXZ(Vector3 vec) => Mathf.Atan2(vec.x, vec.z) * Mathf.Rad2Deg;
}
