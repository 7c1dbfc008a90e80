/*
 * Text that blinks while active. On activation a coroutine loops without end: it waits 0.1 s,
 * fades alpha to 0 over frashDuration, then fades back to the starting colour. Deactivation stops
 * the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class FrashingText : TextParts
    {
        [SerializeField] private float frashDuration;

        private Coroutine cor;

        protected override void OnActivate()
        {
            base.OnActivate();
            cor = StartCoroutine(Frash());
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
            if (cor == null)
            {
                return;
            }
            StopCoroutine(cor);
        }

        private IEnumerator Frash()
        {
            var origin = InitColor;
            var idealColor = origin;
            idealColor.a = 0f;
            var interval = 0.1f;
            while (true)
            {
                yield return new WaitForSeconds(interval);
                // Yielding the returned value waits for each fade to finish before the next one
                // starts.
                yield return ChangeTextColor(idealColor, frashDuration);

                yield return ChangeTextColor(InitColor, frashDuration);
            }
        }
    }
}
