/*
 * A car skin that, when activated, also activates its assigned PatLamp if one is set.
 */
using UnityEngine;

public class Patcar : CarSkin
{
    [SerializeField]
    private PatLamp patLamp;
    protected override void OnActivate()
    {
        base.OnActivate();
        if (patLamp)
        {
            patLamp.Activate();
        }
    }
}
