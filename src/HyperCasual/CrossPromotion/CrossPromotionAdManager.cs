/*
 * Holds the cross-promotion catalogue and the device details that ad players read. Init runs once:
 * it copies every preset entry except the one whose AppIdentifier equals the running app's
 * identifier, picks a random start index, records a platform string and requests the advertising
 * ID in the background. GetNextAvailableCrossPromotionAdSetting then hands out the remaining
 * entries in round-robin order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace HyperCasual.CrossPromotion
{
    public class CrossPromotionAdManager : SettingsObject<CrossPromotionAdManager>, IInitializable
    {
        #region Properties
        public string AdvertisingId { get; private set; }
        public string PlatformString { get; private set; }
        #endregion

        #region Fields
        [SerializeField] private CrossPromotionAdSettings  presetCrossPromotionAdSettings = default;
        private List<CrossPromotionAdSetting> availableCrossPromotionAdSettings;
        private int currentCrossPromotionAdIndex;
        #endregion

        #region Public Methods
        /// <summary>
        /// Must run before GetNextAvailableCrossPromotionAdSetting, which would otherwise read a
        /// null list. The IsInitialized guard makes repeated calls do nothing.
        /// </summary>
        public void Init()
        {
            if (IsInitialized) return;
            IsInitialized = true;

            LoadData();
            LoadDeviceInformation();
        }
        #endregion

        #region Private Methods    
        private void LoadData()
        {
            availableCrossPromotionAdSettings = new List<CrossPromotionAdSetting>();

            if (presetCrossPromotionAdSettings != null)
            {
                availableCrossPromotionAdSettings.AddRange(presetCrossPromotionAdSettings.settings.Where(setting => setting.AppIdentifier != Application.identifier));
            }

            // The int overload of Random.Range excludes the upper bound, so with 3 entries this
            // gives 0, 1 or 2. With no entries it gives 0.
            currentCrossPromotionAdIndex = Random.Range(0, availableCrossPromotionAdSettings.Count);
        }

        private void LoadDeviceInformation()
        {
            LoadPlatform();
            LoadAdID();
        }

        private void LoadPlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    PlatformString = "android";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    PlatformString = "ios";
                    break;
                default:
                    PlatformString = string.Empty;
                    break;
            }
        }

        private void LoadAdID()
        {
            // Stays empty until the callback runs, and also stays empty if tracking is disabled or
            // no ID comes back, so URL builders read an empty string rather than null.
            AdvertisingId = string.Empty;
            Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) =>
            {
                if (trackingEnabled && advertisingId != null)
                {
                    AdvertisingId = advertisingId;
                }
            });
        }
        #endregion

        #region Public Methods
        public CrossPromotionAdSetting GetNextAvailableCrossPromotionAdSetting()
        {
            if (availableCrossPromotionAdSettings.Count == 0)
            {
                return null;
            }

            // The index advances before the read, so the first ad returned is the one after the
            // random start. With 3 entries and a current index of 2, the next index is (2+1)%3 =
            // 0.
            var nextIndex = (currentCrossPromotionAdIndex + 1) % availableCrossPromotionAdSettings.Count;
            var nextCrossPromotionAdSetting = availableCrossPromotionAdSettings.ElementAtOrDefault(nextIndex);
            currentCrossPromotionAdIndex = nextIndex;
            return nextCrossPromotionAdSetting;
        }
        #endregion
    }
}
