/*
 * On Awake, spawns the current environment's traffic signal model as a child named "Model" on the
 * Obstacle layer, scaled to initScale, with a MapModel and a trigger BoxCollider.
 */
using UnityEngine;
using Dralavel;

public class TrafficSignal : MapObject {
    [SerializeField]
    private Vector3 initScale;

    protected override void Awake() {
        base.Awake();

        UpdateModel();
    }

    private void UpdateModel() {
        var model = Instantiate(SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.TrafficSignalModel);
        model.name = "Model";
        model.layer = LayerMask.NameToLayer("Obstacle");
        model.transform.SetParent(transform);
        model.transform.localScale = initScale;

        model.AddComponent<MapModel>();
        model.AddComponent<BoxCollider>().isTrigger = true;
    }
}
