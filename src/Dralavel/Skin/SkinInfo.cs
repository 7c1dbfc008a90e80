/*
 * Serializable data for one skin entry of a ShopTable: its key, order, price, prefab, thumbnail,
 * color, hide flag and optional achievement. Shop sorts and looks up entries by Order, and
 * SkinItem wraps each entry and builds its save key from UniqueKey. An entry is an achievement
 * item exactly when it has an Achievement, and a coin item otherwise.
 */
using HyperCasual.User;
using UnityEngine;

namespace Dralavel.Skin
{
    /// <summary>
    /// Skin item on shop.
    /// </summary>
    [System.Serializable]
    public class SkinInfo
    {
        /// <summary>
        /// Constructo.
        /// </summary>
        public SkinInfo()
        {
            // Same defaults as the two-argument constructor except order and key. Having no
            // achievement makes the entry a coin item.
            Order = 0;
            Price = 0;
            MySkin = null;
            Thumbnail = null;
            UniqueKey = "Skin";
            MyColor = Color.white;

            IsHide = false;

            achievement = null;
        }
        public SkinInfo(int _order, string _uniqueKey)
        {
            Order = _order;
            Price = 0;
            MySkin = null;
            Thumbnail = null;
            UniqueKey = _uniqueKey;
            MyColor = Color.white;

            IsHide = false;

            achievement = null;
        }

        /// <summary>
        /// Forms the save key together with the shop type. Keys must differ within a shop, and
        /// changing a key loses that skin's saved unlock.
        /// </summary>
        [SerializeField]
        private string uniqueKey;
        /// <summary>
        /// When set, the entry becomes an achievement item, and SkinItem unlocks it once the
        /// achievement reports unlocked.
        /// </summary>
        [SerializeField]
        private Achievement achievement;

        /// <summary>
        /// Sort key for spawning and lookup key for colors, skins and textures. Shop also uses it
        /// as a list index.
        /// </summary>
        [SerializeField]
        private int order;

        [SerializeField]
        private int price;

        [SerializeField]
        private GameObject mySkin;

        [SerializeField]
        private Sprite thumbnail;

        [SerializeField]
        private Color myColor;

        /// <summary>
        /// Hidden entries are spawned but deactivated, and left out of GetMaxItemAmount.
        /// </summary>
        [SerializeField]
        private bool isHide;

        #region Property
        public string UniqueKey
        {
            get { return uniqueKey; }
            set
            {
                uniqueKey = value;
            }
        }
        /// <summary>
        /// Order number on shop. 
        /// </summary>
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
               order = value;
            }
        }

        /// <summary>
        /// Unlock price. 
        /// </summary>
        public int Price
        {
            get
            {
                return price;
            }
            set
            {
                price = value;
            }
        }

        public GameObject MySkin
        {
            get
            {
                return mySkin;
            }
            set
            {
                mySkin = value;
            }
        }

        public Sprite Thumbnail
        {
            get
            {
                return thumbnail;
            }
            set
            {
                thumbnail = value;
            }
        }

        public Color MyColor
        {
            get
            {
                return myColor;
            }
            set
            {
                myColor = value;
            }
        }

        /// <summary>
        /// While develop, or test, show unlock skins.
        /// </summary>
        public bool IsHide
        {
            get
            {
                return isHide;
            }
            set
            {
                isHide = value;
            }
        }

        public Achievement MyAchievement
        {
            get
            {
                return achievement;
            }
            set
            {
                achievement = value;
            }
        }
        /// <summary>
        /// The type follows from the achievement alone: null gives Coin, anything else gives
        /// Achievement.
        /// </summary>
        public SkinItemType MyItemType
        {
            get
            {
                if(MyAchievement == null)
                {
                    return SkinItemType.Coin;
                }

                return SkinItemType.Achievement;
            }
        }

        public bool HasAchievement
        {
            get
            {
                return achievement != null;
            }
        }
        #endregion
    }
}
