/*
 * Fills and opens the purchase confirmation for a skin item chosen in the shop. Show(SkinItem)
 * sets the thumbnail, then picks a layout from the item's type. A coin item gets the question
 * text, its price and the coin block. An achievement item gets the achievement description and a
 * progress gauge. The base Show then opens the dialog. The purchase button hands off to
 * ShopManager.OnTapPurchase, which acts on the item ShopManager stored when it opened this dialog.
 */
using UnityEngine;

namespace Dralavel.Skin
{
	/// <summary>
	/// Purchase dialog for purchase page
	/// </summary>
	public class PurchaseDialog : Dialog 
	{
		[SerializeField]
		private ImageParts thumbnail;
		[SerializeField]
		private TextParts priceText;
		[SerializeField]
		private GaugeParts gauge;



		[SerializeField]
		private RectTransform coinType;

		[SerializeField]
		private RectTransform achievementType;


		private void UpdatePrice(int price)
		{
			priceText.UpdateText(price.ToString());
		}

		private void UpdateThumbnail(Sprite sprite)
		{
			thumbnail.ChangeImage(sprite);
		}


		public void Show(SkinItem item)
		{
			UpdateThumbnail(item.Thumbnail.MySprite);


            if(item.MySkinItemType == SkinItemType.Coin)
            {
                messageText.UpdateText("Do you want to\nbuy new skin?");
                UpdatePrice(item.Price);
                coinType.gameObject.SetActive(true);
                achievementType.gameObject.SetActive(false);
				gauge.Hide();
			}


			if(item.MySkinItemType == SkinItemType.Achievement)
			{
				messageText.UpdateText(AlignMessage(item.MyAchievement.GetDescription()));
                coinType.gameObject.SetActive(false);
                achievementType.gameObject.SetActive(true);
                gauge.Show();

				gauge.UpdateFillAmount(item.MyAchievement.GetRatio());
				gauge.UpdateProgressText(item.MyAchievement.GetRatioText());
			}

			// Runs after both type branches, so the dialog opens already filled.
			Show();
		}

		/// <summary>
		/// When tap purchase button
		/// </summary>
		public void OnTapPurchaseButton()
		{
			ShopManager.Instance.OnTapPurchase();
		}
	}
}
