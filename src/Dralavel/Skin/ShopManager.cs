/*
 * Singleton that owns every Shop under it and routes taps, purchases and counts between them.
 * Awake indexes the child shops by shopType, starts on the Skin page and finds the PurchaseDialog;
 * Start then hides all other pages. Buying runs in a fixed order. ShowDialog stores the chosen
 * item and whether it is affordable and locked. OnTapPurchase checks those values, spends money
 * through the current page's Shop.Purchase and unlocks through Shop.Purchased. The manager also
 * holds the achievement item waiting to be announced, which SkinItem sets and the new-skin dialog
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using System.Linq;
using HyperCasual.Analytics;

namespace Dralavel.Skin
{
    /// <summary>
    /// Call Shop object's public method.
    /// </summary>
    public class ShopManager : SingletonMonoBehaviour<ShopManager>
    {
        /// <summary>
        /// Analytics key with "purchased_item" as the event name, and shop type and item name as
        /// parameters. SkinItem.Unlock sends it. The constants are compile-time values, so
        /// declaring them below this field is fine.
        /// </summary>
        public static readonly EventKey<string, string> ShopEventKey = new EventKey<string, string>(EventName, ShopTypeParameterName, ItemName);

        private const string EventName = "purchased_item";
        private const string ShopTypeParameterName = "shop_type";
        private const string ItemName = "item_name";

        [SerializeField]
        private Dialog warningDialog;
        private PurchaseDialog purchaseDialog;

        /// <summary>
        /// One Shop per ShopType. If two children share a type, the later one in sorted order
        /// replaces the earlier one.
        /// </summary>
        private Dictionary<ShopType, Shop> shopDict = new Dictionary<ShopType, Shop>();

        /// <summary>
        /// Computed in ShowDialog and read in OnTapPurchase, so it reflects the money held when the
        /// dialog opened.
        /// </summary>
        public bool CanPurchase
        {
            get;
            private set;
        }

        /// <summary>
        /// Page that Purchase and Purchased act on. ShowShop(ShopType) sets it.
        /// </summary>
        private ShopType CurrentViewingShop;

        /// <summary>
        /// Item from the last ShowDialog call. It is not cleared after a purchase.
        /// </summary>
        private SkinItem currentSelectItem;

        #region Unity Method

        protected override void Awake()
        {
            base.Awake();
            SortEventOrder();

            CurrentViewingShop = ShopType.Skin;

            purchaseDialog = GetComponentInChildren<PurchaseDialog>();
        }

		private void Start()
		{
            ShowShop();
		}
        #endregion
        /// <summary>
        /// Shows the notify panel only when an item is waiting, then clears the item so the notice
        /// appears once. The dialog reads this property in its Show, so the value must still be set
        /// when the panel activates.
        /// </summary>
        public void ShowNewUnlockedItem()
        {
            if(NewUnlockedAchievementItem == null)
            {
                return;
            }

            PanelSwitcher.Instance.ShowEvent(PanelType.NewSkinNotify);
            NewUnlockedAchievementItem = null;
        }

        public SkinItem NewUnlockedAchievementItem
        {
            get;
            private set;
        }
        /// <summary>
        /// Called by SkinItem when an achievement is found unlocked but the saved state is still
        /// locked. A later call replaces an earlier one, so only the last such item is announced.
        /// </summary>
        public void UpdateNewUnlockedAchievementItem(SkinItem target)
        {
            NewUnlockedAchievementItem = target;
        }

        /// <summary>
		///  Sort by enum number.
		/// </summary>
        private void SortEventOrder()
        {
            List<Shop> shopItemList = GetComponentsInChildren<Shop>().ToList();
            // Sorting by the enum value decides which shop wins when two share a type.
            var orderedList = shopItemList.OrderBy((Shop n) => { return n.shopType; }).ToList();

            foreach (var item in orderedList)
            {
                shopDict[item.shopType] = item;
            }
        }

        #region Event
        public void OnTapTab(int shopNum)
        {
            // Values outside 0..2 are clamped before the cast, so any tap maps to one of the first
            // three ShopType values.
            shopNum = Mathf.Clamp(shopNum, 0, 2);
            SwitchShop((ShopType)shopNum);
        }
        #endregion Event

        public Shop GetShop(ShopType shopType)
        {
            // Throws KeyNotFoundException for a type with no shop, unlike the private helpers that
            // check HasShop first.
            return shopDict[shopType];
        }

        public void ShowShop()
        {
            // Hides every page except the current one. It does not call Show on the current page.
            shopDict.Where(shop => shop.Value.shopType != CurrentViewingShop)
                .ToList().ForEach(shop => shop.Value.Hide());
        }

        private void ShowShop(ShopType sType)
        {
            if (!HasShop(sType))
            {
                return;
            }

            shopDict[sType].Show();
            // The current page changes only after the target shop has been shown.
            CurrentViewingShop = sType;
        }

        private void HideShop(ShopType sType)
        {
            if (!HasShop(sType))
            {
                return;
            }

            shopDict[sType].Hide();
        }

        /// <summary>
        /// Open target shop page.
        /// </summary>
        /// <param name="toShopType"></param>
        private void SwitchShop(ShopType toShopType)
        {
            //■Same type, nothing to do.
            if (toShopType == CurrentViewingShop) { return; }

            // A missing type is logged by HasShop and leaves the current page shown.
            if (!HasShop(toShopType))
            {
                return;
            }

            //■Hide viewing shop.
            shopDict.Where(shop => shop.Value.shopType == CurrentViewingShop)
                .ToList().ForEach(shop => shop.Value.Hide());
            //■Show new viewing shop.
            ShowShop(toShopType);
        }

        /// <summary>
        /// Has shop instance.
        /// </summary>
        /// <param name="sType"></param>
        /// <returns></returns>
        private bool HasShop(ShopType sType)
        {
            bool result = shopDict.ContainsKey(sType);
            if (!result)
            {
                Debug.LogError("error. shop switcher hasn't " + sType + " shop.");
            }

            return result;
        }

        public void OnSelectItem(SkinItem selectedItem)
        {
            // Routes to the item's own shop by MyShopType, passing its Order as the selection.
            shopDict[selectedItem.MyShopType].OnSelect(selectedItem.Order);
        }



        public void OnTapPurchase()
        {
            //■If can't payment.
            if (!CanPurchase)
            {
	            // CanPurchase is false both for too little money and for an already unlocked item.
	            // Either way the warning shows and the purchase dialog closes.
	            warningDialog.Show("Not enough star.");
				purchaseDialog.Hide();
                return;
            }

            if (currentSelectItem == null)
            {
                purchaseDialog.Hide();
                return;
            }

            //■Spend money. If failed, return.
            if (!shopDict[CurrentViewingShop].Purchase(currentSelectItem))
            {
                // Money may have changed since ShowDialog; a refusal from SpendMoney lands here.
                warningDialog.Show("Not enough star.");
	            purchaseDialog.Hide();
                return;
            }

            //■Apply purchase effect.
            shopDict[CurrentViewingShop].Purchased(currentSelectItem.Order);

            // The dialog closes on every path through this method.
            purchaseDialog.Hide();
        }

		public void ShowDialog(SkinItem selectedItem)
		{
            currentSelectItem = selectedItem;

			// Example: a price of 100 with 80 money gives false, and an unlocked item gives false
			// whatever the money.
			CanPurchase = MoneyManager.Instance.IsEnoughMoney(selectedItem.Price) && !selectedItem.IsUnlocked;
            purchaseDialog.Show(selectedItem);
		}

		public void OnTapCancel()
		{
			purchaseDialog.Hide();
		}

		public int GetTotalUnlockedAmount()
        {
            int result = 0;
            // Sum over every indexed shop page.
            foreach (var shop in shopDict)
            {
                result += shop.Value.GetUnlockedAmount();
            }

            return result;
        }

        public int GetTotalItemAmount()
        {
            int result = 0;
            foreach (var shop in shopDict)
            {
                result += shop.Value.GetMaxItemAmount();
            }

            return result;
        }

        public Color GetColor(ShopType targetShopType, int order)
        {
            return shopDict[targetShopType].GetColor(order);
        }

        public bool HasPurchasableItem()
        {
            // Stops at the first page that reports an affordable locked coin item.
            foreach(var shopInfo in shopDict)
            {
                if(shopInfo.Value.HasPurchasableItem())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
