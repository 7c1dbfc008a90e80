using Dralavel;
using UnityEngine;

/// <summary>
/// The last floor of a stage: the player entering its GoalModel clears the level, once per
/// placement.
/// </summary>
public class Goal : AirSpace {
    private bool isGoaled;

    protected override void OnActivate() {
        base.OnActivate();
        isGoaled = false;
    }

    protected override void OnHittedEnter(Transform coll) {
        if (isGoaled) return;
        isGoaled = true;

        GameManager.Instance.LevelClear();
    }
}
