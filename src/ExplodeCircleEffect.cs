/*
 * Particle effect whose start size is set per play, positioned slightly above its parent.
 */
using UnityEngine;
using Dralavel;

public class ExplodeCircleEffect : BaseEffect
{
    private void Start()
    {
        // Raises the effect 0.2 units above its parent.
        transform.localPosition = Vector3.up * 0.2f;
    }

    /// <summary>
    /// 毒だらけエフェクト
    /// </summary>
    /// <param name="param">float いくつかを返す</param>
    public override void PlayEffect<T>(T param)
    {
        var main = MyEffect.main;
        var changedSize = main.startSize;
        // param must hold a boxed float. startSize is a struct, so the edited copy has to be
        // written back to the module.
        changedSize.constant = (float)(object)param;
        main.startSize = changedSize;

        Play();
    }
}
