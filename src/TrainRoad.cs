/*
 * On placement, resets the crash flag and activates its side as a RailRoad. OnCrash passes only
 * the first crash after each placement on to that side.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Assertions.Must;
using Dralavel;

public class TrainRoad : AirSpace, ITrainRoad {
    private bool isCrash;

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);

        isCrash = false;
        (mySide as RailRoad).Activate(this);
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
    }

    public void SpawnTrain() {
    }

    public override void OnCrash() {
        if(isCrash) return;
        isCrash = true;

        mySide.OnCrash();
    }
}
