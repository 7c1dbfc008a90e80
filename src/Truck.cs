/*
 * A car whose model is set to the environment's truck model before base Awake runs.
 */
using UnityEngine;
using Dralavel;

public class Truck : BaseCar {
    protected override void Awake() {
        var model = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.TruckModel;
        UpdateModel(model);

        base.Awake();
    }
}
