/*
 * Makes an image part respond to taps, giving a light vibration on each click unless vibrateOnTap
 * is turned off in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel
{
    public class IconParts : ImageParts, IPointerClickHandler
    {
        [SerializeField]
        private bool vibrateOnTap = true;

        public void OnPointerClick(PointerEventData data)
        {
            OnClick();
        }

        protected virtual void OnClick()
        {
            if (vibrateOnTap)
            {
                SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();
            }
        }
    }
}
