using UnityEngine;
using Dralavel;

public class Tunnel : MonoBehaviour {
    private void Awake() {
        UpdateState();
    }

    /// <summary>
    /// The value read from the renderer is overwritten at once; only the environment's tree
    /// material is applied.
    /// </summary>
    private void UpdateState() {
        var mat = GetComponent<Renderer>().sharedMaterial;
        mat = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
        GetComponent<Renderer>().sharedMaterial = mat;
    }

    /// <summary>
    /// Obstacles that reach into the tunnel are deactivated; the collider must carry a MapModel.
    /// </summary>
    private void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Obstacle")) return;
        coll.GetComponent<MapModel>().MapObj.Deactivate();
    }
}
