/*
 * A trigger that steers the player through a turn from an entry point to an exit point. The floor
 * places these points with SetEnter and SetExit and resets the trigger with Activate. When the
 * player enters, a start point makes the mover skip this floor, and the start and full distance
 * are recorded. GetForward then blends the heading toward the exit. Leaving while Operational
 * marks the point as passed.
 */
using UnityEngine;

public class TurnaroundPoint : MonoBehaviour {
    private Collider myColl;
    private BaseFloor myFloor;
    private Transform playerTrans;
    private Vector3 startPos, startDirect;
    private Vector3 exitPoint, exitDirect;

    private float maxDistance;

    private bool isStart;

    private float rate;

    public bool IsPassed { get; private set; } = false;

    private void Awake() {
        myColl = GetComponent<Collider>();
        myColl.isTrigger = true;
    }

    public void Activate(BaseFloor myFloor, bool isStart) {
        this.myFloor = myFloor;
        myColl.enabled = true;

        ExitPlayer = false;
        this.isStart = isStart;
        rate = 0f;
        IsPassed = false;
    }

    public bool ExitPlayer { get; private set; } = false;

    private void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Player")) return;

        ExitPlayer = true;
        
        var player = (Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance as ThisGameManager).Player;
        if(isStart) player.GetComponent<PlayerMover>().SkipFloor(myFloor);
        playerTrans = coll.transform;
        // While invincible, the start already set by SetEnter or an earlier entry is kept instead
        // of the player's position.
        if(player.MyState != Dralavel.ActorState.State.Invincible) {
            startPos = playerTrans.position;
            startDirect = playerTrans.forward;
        }
        // Full distance from start to exit; GetForward divides by it to measure progress.
        maxDistance = (exitPoint-startPos).magnitude;
    }

    private void OnTriggerExit(Collider coll) {
        if (!coll.CompareTag("Player")) return;
        if ((Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance as ThisGameManager).Player.MyState != Dralavel.ActorState.State.Operational) return;

        ExitPlayer = false;
        IsPassed = true;
    }

    public void SetEnter(Vector3 direct) {
        startPos = (transform.position + transform.localScale.x*direct);
        direct.y = 0f;
        startDirect = direct;
    }

    public void SetExit(Vector3 direct) {
        exitPoint = transform.position + transform.localScale.x*0.7f*direct;
        direct.y = 0f;
        exitDirect = direct;
    }

    public Vector3 GetForward() {
        var pos = playerTrans.position;
        var currentDistance = (exitPoint-pos).magnitude;
        // Progress runs from 0 at the start to 1 at the exit; e.g. a full distance of 10 with 4
        // left gives 0.6.
        rate = 1f-Mathf.Clamp01(currentDistance/maxDistance);

        var toExit = (exitPoint-pos).normalized;
        var steerToExit = Vector3.Lerp(playerTrans.forward, toExit, 0.6f);
        var pathHeading = Vector3.Lerp(startDirect, exitDirect, rate);

        // Gives 30% weight to steering toward the exit and 70% to the heading interpolated along
        // the path.
        return Vector3.Lerp(steerToExit, pathHeading, 0.7f);
    }
}
