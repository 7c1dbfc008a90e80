/*
 * Text that fades in each time it is activated, from fully transparent to its starting colour over
 * fadeDuration seconds.
 */
using UnityEngine;

namespace Dralavel
{
    public class FadeInText : TextParts
    {
        [SerializeField] private float fadeDuration = 0.5f;

        protected override void OnActivate()
        {
            base.OnActivate();

            var color = InitColor;
            ChangeTextColor(color - new Color(0, 0, 0, 1), color, fadeDuration);
        }
    }
}
