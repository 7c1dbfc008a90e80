/*
 * Plays the particle effect after setting its start colour to the passed gradient; any T other
 * than Gradient fails the cast.
 */
using Dralavel;
using UnityEngine;

public class CrashEffect : BaseEffect
{
    public override void PlayEffect<T>(T param)
    {
        var main = MyEffect.main;
        Gradient gradient = (Gradient)(object)param;
        main.startColor = new ParticleSystem.MinMaxGradient()
        {
            mode = ParticleSystemGradientMode.Gradient,
            gradient = gradient,
        };
        Play();
    }
}
