/*
 * Shows stage progress as a floored whole percent followed by a localized suffix.
 */
using Dralavel;
using UnityEngine;

public class CurrentProgressText : TextParts
{
    protected override void OnActivate()
    {
        base.OnActivate();
        // A rate of 0.456 becomes 45.6 and floors to 45.
        int value = Mathf.FloorToInt(((ThisStageManager)StageManager.Instance).ProgressRate * 100f);
        UpdateText(value + LanguageTranslater.Loc("continue.completed"));
    }
}
