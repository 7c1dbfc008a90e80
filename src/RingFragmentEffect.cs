/*
 * Sits 0.3 above its parent and sets the particle ring radius from a count before playing.
 */
using UnityEngine;
using Dralavel;

public class RingFragmentEffect : BaseEffect {
    void Start() {
        transform.localPosition = Vector3.up * 0.3f;
    }

    public override void PlayEffect<T>(T param) {
        var ringShape = MyEffect.shape;
        float count = (float)(object)param;
        // Lerp clamps, so counts 0 to 20 give radius 1 to 4.5; count 10 gives 2.75, above 20 stays
        // 4.5.
        float radius = Mathf.Lerp(1.0f, 4.5f, count / 20);
        ringShape.radius = radius;
        Play();
    }
}
