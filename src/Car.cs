/*
 * A car type that adds nothing to BaseCar's setup.
 */
using UnityEngine;

public class Car : BaseCar
{
    protected override void Awake()
    {
        base.Awake();
    }
}
