/*
 * Map object for side pieces, with an empty crash hook that subclasses can override.
 */
using UnityEngine;
using Dralavel;

public class BaseSide : MapObject
{
    public virtual void OnCrash() { }
}
