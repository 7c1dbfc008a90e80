/*
 * A restore button whose interactable state is the AND of three flags: the platform supports
 * restore, this button has no restore in progress, and the purchase manager allows buttons. On
 * supported platforms it registers with the manager in Awake and unregisters in OnDestroy; on
 * other platforms it applies the configured action instead. A click clears the in-progress flag
 * and calls RestorePurchases, and either callback sets the flag back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HyperCasual.Store.Purchase
{
    [RequireComponent(typeof(Button))]
    public class RestoreButton : MonoBehaviour, IPurchaseButton
    {
        public enum ActionOnNonSupported
        {
            None,
            DisableButtonInteractive,
            DeactivateGameObject,
            DestroyGameObject
        }
        /// <summary>
        /// By default the button is hidden where restore is not supported.
        /// </summary>
        [SerializeField] protected ActionOnNonSupported actionOnNonSupported = ActionOnNonSupported.DeactivateGameObject;

        private Button _button = null;
        protected Button button
        {
            get
            {
                // The lookup is cached after the first call, and RequireComponent keeps a Button
                // on the object.
                if(_button == null)
                {
                    _button = GetComponent<Button>();
                }
                return _button;
            }
        }
        
        protected bool isAvailableBySupported = false;
        protected bool isAvailableByRestoring = true;
        protected bool isAvailableByManager = true;
        
        protected void Awake()
        {
            isAvailableBySupported = PurchaseManager.IsPlatformToRestore();
            // AddButton calls EnableButton, which already sets isAvailableByManager and refreshes
            // the button. UpdateAvailable then applies the result again.
            if(isAvailableBySupported)
            {
                SettingsObject<PurchaseManager>.Instance.AddButton(this);
                UpdateAvailable();
            }
            else
            {
                switch(actionOnNonSupported)
                {
                    case ActionOnNonSupported.DisableButtonInteractive:
                        button.interactable = false;
                        break;
                    case ActionOnNonSupported.DeactivateGameObject:
                        gameObject.SetActive(false);
                        break;
                    case ActionOnNonSupported.DestroyGameObject:
                        Destroy(gameObject);
                        break;
                    default:
                        break;
                }
            }
        }
        
        protected void Start()
        {
            button.onClick.AddListener(() =>
            {
                // For example, with supported and manager both true and restoring false, the
                // button stays non-interactable until a callback runs.
                isAvailableByRestoring = false;
                UpdateAvailable();
                
                SettingsObject<PurchaseManager>.Instance.RestorePurchases(
                    // onSuccess
                    () =>
                    {
                        isAvailableByRestoring = true;
                        UpdateAvailable();
                    },
                    // onFailure
                    (err) =>
                    {
                        isAvailableByRestoring = true;
                        UpdateAvailable();
                    }
                );
            });
        }
        
        protected void OnDestroy()
        {
            // Uses the same condition as Awake, so only a button that was registered gets removed.
            if(isAvailableBySupported)
            {
                SettingsObject<PurchaseManager>.Instance.RemoveButton(this);
            }
        }
        
        protected void UpdateAvailable()
        {
            button.interactable = isAvailableBySupported && isAvailableByRestoring && isAvailableByManager;
        }

        //------------------------------------------------------------------
        // Button Interface
        public void UpdateButton()
        {
            // nop
        }

        public void EnableButton(bool enable)
        {
            isAvailableByManager = enable;
            UpdateAvailable();
        }
    }
}
