/*
 * Asset, created from the editor menu, that holds the list of entries CrossPromotionAdManager
 * filters when it loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.CrossPromotion
{
    [CreateAssetMenu(menuName = "HyperCasual/Create CrossPromotionAdSettings")]
    public class CrossPromotionAdSettings : ScriptableObject
    {
        public List<CrossPromotionAdSetting> settings = new List<CrossPromotionAdSetting>();
    }
}
