/*
 * Switches an item's status area between three displays: a coin price with its icon, an
 * achievement progress gauge, or nothing once the item is unlocked.
 */
using UnityEngine;

namespace Dralavel.Skin
{
	/// <summary>
	/// A parts of skin item. 
	/// </summary>
	public class SkinItemInfo : MonoBehaviour
	{
		[SerializeField]
		private ImageParts icon;

		[SerializeField]
		private TextParts priceText;

		[SerializeField]
		private GaugeParts gauge;

		public void ShowCoin(int price)
		{
			priceText.Show(price.ToString());
			icon.Show();

			gauge.Hide();
		}

		public void ShowAchievement(float rate)
		{
			gauge.Show();
			// The gauge shows the remaining share: a rate of 0.3 fills it to 0.7.
			gauge.UpdateFillAmount(1.0f - rate);

			priceText.Hide();
			icon.Hide();
		}

        public void HideAll()
        {
            icon.Hide();
            priceText.Hide();
            gauge.Hide();
        }
	}
}
