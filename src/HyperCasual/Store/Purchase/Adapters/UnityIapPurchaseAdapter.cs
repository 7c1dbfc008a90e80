/*
 * A purchase adapter with three jobs. It tracks initialization with paired callback lists, reports
 * restore as NotSupported on platforms that cannot restore, and checks whether a receipt has the
 * fields a subscription check needs. The constructor starts initialization with empty callbacks.
 * Receipt checking parses nested JSON layers with Json.Deserialize and returns false at the first
 * missing field.
 */
using System;
using System.Collections.Generic;

namespace HyperCasual.Store.Purchase.Adapters
{
    /// <summary>
    /// IAP wrapper
    /// </summary>
    public class UnityIapPurchaseAdapter : IPurchaseAdapter
    {
        private bool isInitializing = false;
        private bool isPurchasing = false;
        
        /// <summary>
        /// Callbacks queued while an initialization is under way. They pair by position with the
        /// failure list below.
        /// </summary>
        private List<Action> eventsOnSuccessInitialize = new List<Action>();
        private List<Action<PurchaseManager.Error>> eventsOnFailureInitialize = new List<Action<PurchaseManager.Error>>();
        
        private Dictionary<string, string> introductory_info_dict = null;

        public UnityIapPurchaseAdapter()
        {
            InitializePurchasing(() => { }, _ => { });
        }

        private void InitializePurchasing(Action onSuccess, Action<PurchaseManager.Error> onFailure)
        {
            // Three cases. An adapter that is already initialized runs onSuccess now. If an
            // initialization is under way, both callbacks are queued. Otherwise the in-progress
            // flag is set before queueing, so later callers queue instead of starting again.
            if(IsInitialized())
            {
                onSuccess();
                return;
            }

            if(isInitializing)
            {
                eventsOnSuccessInitialize.Add(onSuccess);
                eventsOnFailureInitialize.Add(onFailure);
                return;
            }

            // start `isInitializing` operation
            isInitializing = true;
            
            eventsOnSuccessInitialize.Add(onSuccess);
            eventsOnFailureInitialize.Add(onFailure);
            
        }

        private bool IsInitialized()
        {
            return true;
        }
        
        public void RestorePurchases(Action onSuccess, Action<PurchaseManager.Error> onFailure)
        {
            // The platform rule comes from PurchaseManager. On other platforms, onFailure receives
            // NotSupported.
            if(!PurchaseManager.IsPlatformToRestore())
            {
                onFailure(PurchaseManager.Error.NotSupported);
                return;
            }
        }
        
        /// <summary>
        /// For example, {"Store":"AppleAppStore","Payload":"x"} returns true without reading the
        /// payload, while an unknown store or a null payload returns false.
        /// </summary>
        private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
        {
            // receipt : `UnityReceipt` JSON
            // payload : Payload, some encoded string created by IAP
            
            var receipt_wrapper = (Dictionary<string, object>)Json.Deserialize(receipt);
            // Both fields must be present, and the casts below then need them to be strings.
            if(!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
            {
                UnityEngine.Debug.Log(
                    "The product receipt does not contain enough information"
                );
                return false;
            }
            var store = (string)receipt_wrapper["Store"];
            var payload = (string)receipt_wrapper["Payload"];

            if (payload != null)
            {
                switch (store)
                {
                    // Google Play receipts nest JSON three deep. The payload holds a json string,
                    // that holds a developerPayload string, and that must contain both
                    // is_free_trial and has_introductory_price_trial.
                    case "GooglePlay":
                        {
                            var payload_wrapper = (Dictionary<string, object>)Json.Deserialize(payload);
                            if(!payload_wrapper.ContainsKey("json"))
                            {
                                UnityEngine.Debug.Log(
                                    "The product receipt does not contain enough information, the 'json' field is missing"
                                );
                                return false;
                            }
                            
                            var original_json_payload_wrapper = (Dictionary<string, object>)Json.Deserialize((string)payload_wrapper["json"]);
                            if(original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
                            {
                                UnityEngine.Debug.Log(
                                    "The product receipt does not contain enough information, the 'developerPayload' field is missing"
                                );
                                return false;
                            }
                            
                            var developerPayloadJSON = (Dictionary<string, object>)Json.Deserialize((string)original_json_payload_wrapper["developerPayload"]);
                            if(developerPayloadJSON == null || !developerPayloadJSON.ContainsKey("is_free_trial") || !developerPayloadJSON.ContainsKey("has_introductory_price_trial"))
                            {
                                UnityEngine.Debug.Log(
                                    "The product receipt does not contain enough information, the product is not purchased using 1.19 or later"
                                );
                                return false;
                            }
                            return true;
                        }
                    // These stores are accepted on the store name alone.
                    case "AppleAppStore":
                    case "AmazonApps":
                    case "MacAppStore":
                        return true;
                    default:
                        return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
