/*
 * Controls the TrailRenderer on the same object: showing, hiding, setting one width for both ends,
 * and shifting the emitter sideways along local x.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TireTrace : MonoBehaviour {
    private TrailRenderer trail;

    private void Awake() {
        trail = GetComponent<TrailRenderer>();
    }

    public void Activate() {
        // Clearing before enabling stops the new trail from joining up with points left from its
        // last use.
        trail.Clear();
        trail.enabled = true;
    }

    public void Deactivate() {
        trail.enabled = false;
    }

    public void UpdateLineWidth(float width) {
        trail.startWidth = width;
        trail.endWidth = width;
    }

    public void UpdateDistance(float dis) {
        var nextPos = transform.localPosition;
        nextPos.x = dis;
        transform.localPosition = nextPos;
    }
}
