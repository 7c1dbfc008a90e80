/*
 * One spawned shop entry that wraps a SkinInfo and holds its unlock state and tap handling.
 * Initialize must run before use. It builds the save key from shop type and UniqueKey, loads the
 * saved unlock flag, and lays out either the price or the achievement progress; hidden entries are
 * only deactivated. Achievement items found unlocked are unlocked here and reported to ShopManager
 * for the new-skin notice. Taps select unlocked items and open the purchase dialog for locked
 * ones. Unlock saves the flag, sends the purchase analytics event and hides the price display.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using HyperCasual.Analytics;
using HyperCasual.IOUtility;
using HyperCasual.User;

namespace Dralavel.Skin
{
    /// <summary>
    /// Manage skin item state.
    /// </summary>
    public class SkinItem : ImageParts, IPointerClickHandler
    {
		/// <summary>
		/// Keys that start unlocked when nothing is saved for them.
		/// </summary>
		private readonly string[] DefaultUnlockSkinKeys = new[] { "DefaultCar" };

		private const string TotalSkinItemKey = "TotalSkin";


        [SerializeField]
        private Color selectedColor;

        [SerializeField]
        private ImageParts thumbnail;

        [SerializeField]
        private ImageParts choiseIcon;


        /// <summary>
        /// Set by Initialize. The pass-through properties below dereference it, so they throw if
        /// read before that call.
        /// </summary>
        private SkinInfo mySkinInfo = null;

        private string MyKey;
        private SkinItemInfo itemInfo;
        private string itemName;

        public int Price
        {
            get
            {
                return mySkinInfo.Price;
            }
        }

        public int Order
        {
            get
            {
                return mySkinInfo.Order;
            }
        }

        public bool IsHide
        {
            get
            {
                return mySkinInfo.IsHide;
            }
        }

        public ImageParts Thumbnail
        {
            get
            {
                return thumbnail;
            }
        }

        public SkinItemType MySkinItemType
        {
            get
            {
                return mySkinInfo.MyItemType;
            }
        }

        public Achievement MyAchievement
        {
            get
            {
                return mySkinInfo.MyAchievement;
            }
        }

        public GameObject MyItem
        {
            get
            {
                return mySkinInfo.MySkin;
            }
        }

        public ShopType MyShopType
        {
            get; private set;
        }

        public bool IsUnlocked
        {
            get; private set;
        }

		public bool HasAchievement
		{
			get
			{
				return MyAchievement != null;
			}
		}

		#region Unity Method
		protected override void Awake()
		{
			base.Awake();

			itemInfo = GetComponentInChildren<SkinItemInfo>();
		}
		#endregion

		public void Initialize(SkinInfo skinInfo, ShopType shopType)
		{
			mySkinInfo = skinInfo;
			MyShopType = shopType;
			// Example: shop type value 0 and key "DefaultCar" give "0_DefaultCar", so equal keys
			// in different shops save separately.
			MyKey = "" + (int)MyShopType + "_" + mySkinInfo.UniqueKey;

            // Returns before the state is loaded, so a hidden item stays locked here.
            if(IsHide)
            {
                gameObject.SetActive(false);
                return;
            }

            itemInfo.ShowCoin(Price);

			thumbnail.ChangeImage(skinInfo.Thumbnail);

			choiseIcon.Hide();

			SetState();
            if (MySkinItemType == SkinItemType.Coin)
            {
                itemInfo.ShowCoin(Price);
            }

			if (MySkinItemType == SkinItemType.Achievement)
			{
				SetAchievement(MyAchievement);
			}

			//■If unlocked, update style.
			if (IsUnlocked)
			{
				UpdateUnlockStyle();
			}
		}

		private void SetAchievement(Achievement achievement)
		{
			//■Notify unlocked items, when index lost program.
			if (achievement.IsUnlocked && !IsUnlocked)
			{
				// An achievement that is unlocked while the saved flag is still false is reported
				// once. After Unlock saves true, the next Initialize skips this.
				ShopManager.Instance.UpdateNewUnlockedAchievementItem(this);
			}


			if (achievement.IsUnlocked)
			{
				Unlock();
				return;
			}

            // Only locked achievements reach this point; the rate drives the item's gauge.
            float rate = achievement.GetRatio();
			itemInfo.ShowAchievement(rate);
		}

		/// <summary>
		/// Check unlock state.
		/// </summary>
		private void SetState()
		{
            bool isDefaultUnlock = false;
            if(IsDefaultUnlock(mySkinInfo.UniqueKey))
            {
                isDefaultUnlock = true;
            }
			// The default applies only when no value is saved under MyKey.
			IsUnlocked = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool(MyKey, isDefaultUnlock);
		}

		public void Unlock()
		{
            // Repeat calls return early, so the save and the analytics event happen once per item
            // while the saved flag stays true.
            if(IsUnlocked)
            {
                return;
            }

			IsUnlocked = true;
			HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool(MyKey, true);

			//■Send event, purchased it.
			HyperCasual.Analytics.AnalyticsManager.Instance.SendEvent(ShopManager.ShopEventKey, MyShopType.ToString().ToLower(), MyKey);

			UpdateUnlockStyle();
		}

		/// <summary>
		/// Locked style, or unlocked style.
		/// </summary>
		private void UpdateUnlockStyle()
		{
			itemInfo.HideAll();
		}

		/// <summary>
		/// When Init, and Selected.
		/// </summary>
		public void OnSelect()
		{
			choiseIcon.Show();
		}

		/// <summary>
		/// When changed item.
		/// </summary>
		public void OnChange()
		{
			choiseIcon.Hide();
		}

		#region Event 
		/// <summary>
		/// When tap target object.
		/// </summary>
		/// <param name="data"></param>
		public void OnPointerClick(PointerEventData data)
		{
			// The pulse plays on every tap, whether the item is locked or not.
			ChangeScale(Vector3.one * 1.10f, 0.1f);
			//■If unlocked.
			if (IsUnlocked)
			{
				// ShopManager finds the owning Shop by MyShopType and selects this item by its
				// Order.
				ShopManager.Instance.OnSelectItem(this);

				return;
			}

			//■Get purchase ensure.
			ShopManager.Instance.ShowDialog(this);
		}
        #endregion

        private bool IsDefaultUnlock(string uniqueKey)
        {
            for(int i = 0; i < DefaultUnlockSkinKeys.Length; i++)
            {
            	if(DefaultUnlockSkinKeys[i] == uniqueKey)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
