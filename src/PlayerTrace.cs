/*
 * Pairs the right and left tire traces so each call drives both; UpdateDistance passes the right
 * trace dis and the left trace its negation, e.g. 0.3 and -0.3.
 */
using UnityEngine;

public class PlayerTrace : MonoBehaviour {
    [SerializeField] TireTrace rightTrace = null;
    [SerializeField] TireTrace leftTrace  = null;

    public void Activate() {
        rightTrace.Activate();
        leftTrace.Activate();
    }

    public void Deactivate() {
        rightTrace.Deactivate();
        leftTrace.Deactivate();
    }

    public void UpdateLineWidth(float width) {
        rightTrace.UpdateLineWidth(width);
        leftTrace.UpdateLineWidth(width);
    }

    public void UpdateDistance(float dis) {
        rightTrace.UpdateDistance(dis);
        leftTrace.UpdateDistance(-dis);
    }
}
