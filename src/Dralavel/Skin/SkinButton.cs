/*
 * Button that opens the shop and shows how many skins are unlocked. It can only activate once the
 * current level is above zero. Each activation calls Refresh, which reads totals from the garage
 * panel, stores their ratio and writes them as text. A click switches to the shop panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel.Skin
{
    /// <summary>
    /// Show unlock amount. 
    /// </summary>
    public class SkinButton : ButtonParts, IPointerClickHandler
    {
		[SerializeField]
		private BaseTextParts rateText;
		[SerializeField]
		private GameObject notificationMark;

		[SerializeField]
		private GaragePanel garagePanel;

        [SerializeField]
        private KagayakiEffect kagayakiEffect;
		[SerializeField]
		private UnlockRandomButton unlockRandomButton;


        /// <summary>
        /// Fraction of items unlocked, kept within 0..1.
        /// </summary>
        private float unlockRate;
        public float UnclokRate
        {
            get
            {
                return unlockRate;
            }
        }


        private Coroutine appealCor;

        //■If level is 0, do not can activate.
        protected override bool CanActivate()
        {
            return 0 < LevelManager.Instance.CurrentLevel;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            Refresh();
        }

        /// <summary>
        /// Calc skins ratio.
        /// </summary>
        public void Refresh()
        {
            int totalUnlocked = garagePanel.GetTotalUnlockedAmount();
            int totalItemAmount = garagePanel.GetTotalItemAmount();

            // With nothing unlocked, the rate is zero and no division happens. Example: 3 unlocked
            // of 12 gives 0.25 and the text "3 / 12".
            if(totalUnlocked == 0)
            {
                unlockRate = 0;
            }
            else
            {
                // Clamp01 keeps the rate at one or below if the unlocked count exceeds the total.
                unlockRate = Mathf.Clamp01((float)totalUnlocked / totalItemAmount);
            }

            rateText.UpdateText(totalUnlocked + " / " + totalItemAmount);
        }


        protected override void OnClick()
        {
			PanelSwitcher.Instance.SwitchEvent(PanelType.Shop);
        }

        private void Stop()
        {
            if(appealCor != null)
            {
                StopCoroutine(appealCor);
            }
        }


        private IEnumerator Appeal()
        {
            yield return new WaitForSeconds(1.0f);

            // After a one-second wait, repeats every 3.5 seconds for as long as the button is
            // active.
            while(IsActive)
            {
                ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.55f);

                kagayakiEffect.ShowKagayaki(new Vector2(400, 120), 1.0f, 1.1f);

                yield return new WaitForSeconds(3.5f);
            }
        }
    }
}
