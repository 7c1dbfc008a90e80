/*
 * While the player stays in the trigger, ends the tutorial time stop once the touch has ended, or
 * once both a no-touch frame and a moved or stationary frame have been seen, in either order.
 */
using Dralavel;
using UnityEngine;

public class PrevCover : MonoBehaviour {
    [SerializeField] TutorialTimeStop timerStop = null;
    /// <summary>
    /// These flags persist across frames and are never reset; disabling the collider stops further
    /// checks.
    /// </summary>
    bool isStop = false;
    bool isMove = false;

    void OnTriggerStay(Collider coll) {
        if(!coll.CompareTag("Player")) return;

        var touch = TapUtility.GetTouchInfo();
        if(touch == TouchInfo.Ended) {
            timerStop.canUse = false;
            GetComponent<Collider>().enabled = false;
            timerStop.NeedlessTimeStop();
        }
        else if(touch == TouchInfo.None) {
            isStop = true;
        }
        else if(touch == TouchInfo.Moved || touch == TouchInfo.Stationary) {
            isMove = true;
        }
        if(isStop && isMove) {
            timerStop.canUse = false;
            GetComponent<Collider>().enabled = false;
            timerStop.NeedlessTimeStop();
        }
    }
}
