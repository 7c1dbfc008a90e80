/*
 * Tab for one shop page that shows whether its page is the one in view and forwards taps.
 * Shop.Awake calls Init with the page's type, which writes the enum name as the label. Show and
 * Hide recolor every child uGUIParts, and a click pulses the tab and asks ShopManager to switch to
 * this type.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using HyperCasual.Analytics;

namespace Dralavel.Skin
{
	/// <summary>
	/// ShopTab object. 
	/// </summary>
	public class ShopTab : ImageParts, IPointerClickHandler
	{
		private ShopType myShopType;
		private uGUIParts[] partsList;
		private TextParts shopNameText;

		protected override void Awake()
		{
			base.Awake();

			partsList = GetComponentsInChildren<uGUIParts>();
			shopNameText = GetComponentInChildren<TextParts>();
		}

		public void Init(ShopType type)
		{
			myShopType = type;

            // Init can run from Shop.Awake before this tab's own Awake, so the label is looked up
            // here if it is still missing.
            if(shopNameText == null)
            {
                shopNameText = GetComponentInChildren<TextParts>();
            }
			shopNameText.UpdateText(myShopType.ToString());
		}

		public override void Show()
		{
			foreach (var parts in partsList)
			{
				parts.ChangeColor(Color.white);
			}
		}

		public override void Hide()
		{
            foreach (var parts in partsList)
            {
                // A tint of 0.8 on every channel, alpha included, marks the page as not selected.
                parts.ChangeColor(Color.white - new Color(0.2f, 0.2f, 0.2f, 0.2f));
            }
		}

		public void OnPointerClick(PointerEventData data)
		{
			ChangeScale(Vector3.one, Vector3.one * 1.2f, 0.15f);

			ShopManager.Instance.OnTapTab((int)myShopType);
		}
	}
}
