/*
 * Keeps the purchased product ids and controls whether registered purchase buttons are available.
 * Init loads the id list from encrypted PlayerPrefs storage under a fixed key and creates the
 * adapter, once only. HasProduct and HasAnyOfProduct need Init to have run, because data is null
 * before it. Buttons register with AddButton and get the current availability at once. A restore
 * disables all of them before checking platform and network, and re-enables them on each early
 * failure before calling onFailure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HyperCasual.Store.Purchase.Adapters;
using HyperCasual.Storages;
using UnityEngine;

namespace HyperCasual.Store.Purchase
{
    public class PurchaseManager : SettingsObject<PurchaseManager>, IInitializable, IPurchaseAdapter
    {
        [Serializable]
        class PurchaseData
        {
            /// <summary>
            /// Stored product ids. Membership is tested with List.Contains.
            /// </summary>
            public List<string> PurchasedProducts = new List<string>();
        }

        public enum Error
        {
            Processing = 0,
            FailedToInitalize,
            InvalidItem,
            NetworkUnavailable,
            NotSupported,
            DeviceSettingsUnavailable,
            StoreError,
            UserCancelled,
            Unknown
        }
        
        private IPurchaseAdapter adapter;
        [NonSerialized] private PurchaseData data;
        [NonSerialized] private List<IPurchaseButton> buttons = new List<IPurchaseButton>();
        /// <summary>
        /// The last state sent to buttons. AddButton passes it to new buttons, so a button
        /// registered during a restore starts disabled.
        /// </summary>
        [NonSerialized] private bool isAvailableButton = true;

        private const string PurchaseDataKey = "PurchaseDataKey";
        
        //------------------------------------------------------------------
        // Initialize
        public void Init()
        {
            // Second and later calls return before touching data or the adapter.
            if(IsInitialized) return;
            IsInitialized = true;
            
            LoadData();
            adapter = new UnityIapPurchaseAdapter();
        }
        
        //------------------------------------------------------------------
        // Button Interface
        public void AddButton(IPurchaseButton button)
        {
            // A duplicate registration is ignored, but that button still receives the current
            // state.
            if(!buttons.Contains(button))
            {
                buttons.Add(button);
            }
            button.EnableButton(isAvailableButton);
        }
        
        public bool RemoveButton(IPurchaseButton button)
        {
            return buttons.Remove(button);
        }

        private void UpdateAllButtons()
        {
            foreach(IPurchaseButton button in buttons)
            {
                button.UpdateButton();
            }
        }
        
        private void EnableAllButtons()
        {
            isAvailableButton = true;
            
            foreach(IPurchaseButton button in buttons)
            {
                button.EnableButton(isAvailableButton);
            }
        }
        
        private void DisableAllButtons()
        {
            isAvailableButton = false;
            
            foreach(IPurchaseButton button in buttons)
            {
                button.EnableButton(isAvailableButton);
            }
        }
        
        //------------------------------------------------------------------
        // PurchaseManager Interface
        public bool HasProduct(string unityProductId)
        {
            return data.PurchasedProducts.Contains(unityProductId);
        }

        public bool HasAnyOfProduct(string[] unityProductIds)
        {
            // Null or empty ids are skipped. For example, {null, "gold"} with "gold" purchased
            // gives true, and an empty array gives false.
            return unityProductIds.Any(id => !string.IsNullOrEmpty(id) && HasProduct(id));
        }

        /// <summary>
        /// restore
        /// </summary>
        public void RestorePurchases(Action onSuccess, Action<Error> onFailure)
        {
            // Null callbacks are rejected before any button is disabled, so such a call leaves
            // button state unchanged.
            if(onSuccess == null) throw new ArgumentNullException("onSuccess");
            if(onFailure == null) throw new ArgumentNullException("onFailure");

            // Disables buttons first, so registered buttons are not interactable while this runs.
            // Each early return below re-enables them before reporting the error.
            DisableAllButtons();

            if(!IsPlatformToRestore())
            {
                EnableAllButtons();
                onFailure(Error.NotSupported);
                return;
            }

            if(!ApplicationStatusDetector.HasNetworkConnection())
            {
                EnableAllButtons();
                onFailure(Error.NetworkUnavailable);
                return;
            }
        }

        /// <summary>
        /// restore?
        /// </summary>
        public static bool IsPlatformToRestore()
        {
            // Only the iOS and macOS players can restore. The editor and all other platforms get
            // false.
            return Application.platform == RuntimePlatform.IPhonePlayer ||
                   Application.platform == RuntimePlatform.OSXPlayer;
        }

        public void UpdateSubscriptionStatus(string[] targets)
        {
            // Nothing happens, not even the save, unless the adapter is the Unity IAP one. This
            // also covers the case before Init, when the adapter is null.
            if(!(this.adapter is UnityIapPurchaseAdapter))
            {
                return;
            }
            
            // check invalid products
            HashSet<string> targetSet = new HashSet<string>(targets);
            bool Pred(string p)
            {
                targetSet.Contains(p);
                return true;
            }
            data.PurchasedProducts = data.PurchasedProducts.Where(Pred).ToList();

            // Saves the rebuilt list under PurchaseDataKey.
            SaveData();
        }
        
        //------------------------------------------------------------------
        // Storage
        private void LoadData()
        {
            // A null result is replaced with an empty record, so data is non-null after Init.
            data = IOUtility.PlayerPrefs.LoadEncryptedObject<PurchaseData>(PurchaseDataKey);
            if(data == null)
            {
                data = new PurchaseData();
            }
        }

        private void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(PurchaseDataKey, data);
        }
        
        /// <summary>
        /// Reachable from the component's inspector context menu. Clears the stored entry and the
        /// in-memory list without updating buttons.
        /// </summary>
        [ContextMenu("Reset PurchasedData")]
        public void ResetData()
        {
            IOUtility.PlayerPrefs.DeleteEncryptedKey(PurchaseDataKey);
            data = new PurchaseData();
        }
    }
}
