/*
 * Clickable image whose pointer clicks go to the virtual OnClick, which subclasses override.
 */
using UnityEngine.EventSystems;

namespace Dralavel {
	/// <summary>
	/// ボタンと仮定した実装
	/// </summary>
	public class Transfer : ImageParts, IPointerClickHandler {
        protected override void OnActivate()
        {
            base.OnActivate();
            // Raycast targeting is turned on at each activation so the image can receive clicks.
            UpdateRaycastTarget(true);
        }

        public void OnPointerClick(PointerEventData data)
        {
            OnClick();
        }

        public virtual void OnClick()
        { 

        }

    }
}
