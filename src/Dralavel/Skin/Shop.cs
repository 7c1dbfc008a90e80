/*
 * Builds and runs one shop page of skin items. Awake initialises the page's tab and spawns one
 * SkinItem per ShopTable entry in ascending Order, keeping them in itemList. Start then writes the
 * unlocked-over-visible count. Selection and purchase arrive through ShopManager. OnSelect either
 * sends a locked item to the purchase dialog or moves the selection mark. Purchased unlocks an
 * item, refreshes the count and selects it. Color, skin object and texture lookups search the
 * table by Order.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel.Skin
{
    /// <summary>
    /// Manage skin item shop entity.
    /// </summary>
    public class Shop : MonoBehaviour
    {
        /// <summary>
        /// This property is like an enum number in a range.
        /// </summary>
        [SerializeField]
        public ShopType shopType = ShopType.Skin;
        public SkinItem CurrentSelectItem
        {
            get;
            protected set;
        }
        [SerializeField]
        public TextParts collectedAmountText = null;

        /// <summary>
        /// Spawned items in ascending Order. OnSelect and Purchased index this list with an order
        /// number, so a position matches an Order only when the table's orders run from zero
        /// without gaps.
        /// </summary>
        private List<SkinItem> itemList = new List<SkinItem>();
        [SerializeField]
        protected ShopTable shopTable;
        private ShopTab shopTab;


        private Spawner itemSapwner;

        public int MaxItemCount
        {
            get
            {
                return itemList.Count;
            }
        }
		[SerializeField]
		private ImageParts background;

		private void Awake()
		{
			// Looked up with inactive children included.
			itemSapwner = GetComponentInChildren<Spawner>(true);
			shopTab = GetComponentInChildren<ShopTab>();
			if (shopTab != null)
			{
				shopTab.Init(shopType);
			}

			Init();
		}

        private void Init()
        {
            PutItems();
        }

        private void Start()
        {
            UpdateUnlockedAmount();
        }

        private void PutItems()
        {
            //■Sorting by Order.
            List<SkinInfo> orderedList = shopTable.skinList.OrderBy((SkinInfo item) => { return item.Order; }).ToList();
			// Every entry is spawned, hidden ones included. SkinItem.Initialize deactivates the
			// hidden ones, so MaxItemCount counts them while GetMaxItemAmount does not.
			for (int i = 0, n = orderedList.Count; i < n; i++)
			{
				var skinItem = itemSapwner.Spawn().GetComponent<SkinItem>();
				skinItem.Initialize(orderedList[i], shopType);
				itemList.Add(skinItem);
			}
        }

        private void UpdateUnlockedAmount()
        {
            var unlockedAmount = GetUnlockedAmount();
            //■Calcurate max difinceup count.
            var maxAmount = GetMaxItemAmount();
            // Example: 4 unlocked items out of 10 visible entries shows "4/10".
            collectedAmountText.UpdateText(unlockedAmount + "/" + maxAmount);
        }


        /// <summary>
        /// Get unlocked difinceups amount.
        /// </summary>
        /// <returns></returns>
        public int GetUnlockedAmount()
        {
            // Counts spawned items whose IsUnlocked is set, whether from saved state or default
            // unlock at spawn, or from a later Unlock call.
            return itemList.Count((item) => item.IsUnlocked);
        }

        /// <summary>
        /// Get max difinceup amount.
        /// </summary>
        /// <returns></returns>
        public int GetMaxItemAmount()
        {
            // Counts table entries rather than spawned items, leaving out those marked IsHide.
            return shopTable.skinList.Count((skin) => !skin.IsHide);
        }

        public bool HasPurchasableItem()
        {
            // True when some visible, still locked coin item has a positive price that
            // MoneyManager says the player can pay. Achievement items never count.
            return itemList.Any((item) => !item.IsHide && (item.MySkinItemType == SkinItemType.Coin && !item.IsUnlocked && 0 < item.Price && MoneyManager.Instance.IsEnoughMoney(item.Price)));
        }
        

        /// <summary>
        /// Locked items open the purchase dialog and return without changing the selection.
        /// Selecting the order that is already selected does nothing. Otherwise the old item's mark
        /// is cleared, the new item is marked and UseItem runs.
        /// </summary>
        public void OnSelect(int selectOrder)
        {
            //■If not unlocked.
            if(!itemList[selectOrder].IsUnlocked)
            {
                ShopManager.Instance.ShowDialog(itemList[selectOrder]);

                return;
            }

            if (CurrentSelectItem != null)
            {
                //■If same number item, nothing to do.
                if (CurrentSelectItem.Order == selectOrder) { return; }
                CurrentSelectItem.OnChange();
            }

            CurrentSelectItem = itemList[selectOrder];
            CurrentSelectItem.OnSelect();

            UseItem();
        }

        public Color GetColor(int order)
        {
            // Clamped to 0..MaxItemCount. An order with no table entry, for example one above the
            // highest Order in the table, gives white.
            order = Mathf.Clamp(order, 0, MaxItemCount);

            var targetSkin = shopTable.skinList.Where(n => n.Order == order).FirstOrDefault();
            if(targetSkin == null)
            {
                return Color.white;
            }

            return targetSkin.MyColor;
        }

        /// <summary>
        /// Only spends money; the unlock itself is done later by Purchased. Returns false when
        /// SpendMoney refuses.
        /// </summary>
        public bool Purchase(SkinItem targetItem)
        {
            //■If can't pay.
            if (!MoneyManager.Instance.SpendMoney(targetItem.Price))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called after a successful Purchase. Unlock saves the state, the count text is rewritten,
        /// and OnSelect now takes the unlocked branch and selects the item.
        /// </summary>
        public void Purchased(int selectOrder)
        {
            itemList[selectOrder].Unlock();

            UpdateUnlockedAmount();

            OnSelect(selectOrder);
        }

        /// <summary>
        /// To expand class, has been implemented this method.
        /// </summary>
        public virtual void UseItem()
        {
        }

        /// <summary>
        /// Get target skin obj.
        /// </summary>
        /// <param name="orderNumber"></param>
        /// <returns></returns>
        public GameObject GetSkinObj(int orderNumber)
        {
            var targetSkin = shopTable.skinList.Where(n => n.Order == orderNumber).FirstOrDefault();
            if(targetSkin == null)
            {
                return null;
            }

            return targetSkin.MySkin;
        }

        public Texture2D GetTexture(int orderNumber)
        {
            // Sprite.texture is the texture the sprite is drawn from, which can be a shared atlas
            // rather than this thumbnail alone.
            var targetSkin = shopTable.skinList.Where(n => n.Order == orderNumber).FirstOrDefault();
            if (targetSkin == null)
            {
                return null;
            }

            return targetSkin.Thumbnail.texture;
        }

		public void Show()
		{
            // Toggles the background and the tab's highlight. The null check is needed because a
            // shop page may have no ShopTab child.
            background.Activate();

			if (shopTab != null)
			{
				shopTab.Show();
			}
		}

		public void Hide()
		{
            background.Deactivate();

			if (shopTab != null)
			{
				shopTab.Hide();
			}
		}
    }
}
