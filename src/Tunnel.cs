/*
 * Gives its renderer the environment's tree material on Awake. It deactivates the map object of
 * any Obstacle-tagged collider entering its trigger.
 */
using UnityEngine;
using Dralavel;

public class Tunnel : MonoBehaviour {
    private void Awake() {
        UpdateState();
    }

    private void UpdateState() {
        GetComponent<Renderer>().sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
    }

    private void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Obstacle")) return;
        coll.GetComponent<MapModel>().MapObj.Deactivate();
    }
}
