/*
 * MonoBehaviour that drives the consent overlay: a fading background, a fading dialog with
 * privacy-policy and accept buttons, and a spinning busy indicator. At Awake the object is kept
 * across scene loads, the CanvasScaler reference resolution is chosen from the screen format, and
 * the dialog and indicator start hidden. Each fade runs through DoOnEveryUpdate, setting alpha to
 * the lerp of t / duration and writing the exact end alpha in the completion callback. Buttons
 * stay non-interactable until a show fade finishes, and hiding the background destroys the whole
 * object by default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.Consent {
    public class ConsentDialog : MonoBehaviour {
        private readonly Vector2 ReferenceResolutionForPortrait = new Vector2 (800f, 450f);

        private readonly Vector2 ReferenceResolutionForSquare = new Vector2 (900f, 900f);

        private readonly Vector2 ReferenceResolutionForLandscape = new Vector2 (1600f, 900f);

        /// <summary>
        /// These serialized references come from the prefab; every method below dereferences them
        /// without a null check.
        /// </summary>
        [SerializeField]
        private CanvasScaler scaler = null;

        [Space]
        [SerializeField]
        private CanvasGroup background = null;

        [Space]
        [SerializeField]
        private CanvasGroup dialog = null;

        [SerializeField]
        private Button plivacyPolicyButton = null;

        public Button PlivacyPolicyButton {
            get {
                return plivacyPolicyButton;
            }
        }

        [SerializeField]
        private Button acceptButton = null;

        public Button AcceptButton {
            get {
                return acceptButton;
            }
        }

        [Space]
        [SerializeField]
        private RectTransform indicator = null;
        /// <summary>
        /// Holds the running rotation coroutine so the next Show or Hide call can stop it.
        /// </summary>
        private Coroutine rotateIndicator = null;

        private void Awake () {
            // Keeps the overlay alive across scene changes until HideBackground destroys it.
            DontDestroyOnLoad (gameObject);

            var format = HyperCasual.ScreenUtility.GetScreenFormat ();
            // A format outside these three cases leaves the reference resolution as set in the
            // prefab.
            switch (format) {
                case HyperCasual.ScreenUtility.ScreenFormat.Portrait:
                    scaler.referenceResolution = ReferenceResolutionForPortrait;
                    break;
                case HyperCasual.ScreenUtility.ScreenFormat.Square:
                    scaler.referenceResolution = ReferenceResolutionForSquare;
                    break;
                case HyperCasual.ScreenUtility.ScreenFormat.Landscape:
                    scaler.referenceResolution = ReferenceResolutionForLandscape;
                    break;
            }

            // Starting hidden means nothing is visible until ShowDialog, ShowBackgrond or
            // ShowIndicator is called.
            HideDialog (0f);
            HideIndicator ();
        }

        public void ShowBackgrond (float duration = 0.1f) {
            // The background is activated at alpha 0 before the fade starts, so it does not appear
            // at full opacity for a frame.
            background.gameObject.SetActive (true);
            background.alpha = 0f;
            this.DoOnEveryUpdate (duration, t => {
                var amount = t / duration;
                background.alpha = Mathf.Lerp (0f, 1f, amount);
            }, () => {
                background.alpha = 1f;
            });
        }

        /// <summary>
        /// By default the completion callback destroys this whole GameObject, dialog included, so
        /// later use needs a new instance; pass destroys false to keep it.
        /// </summary>
        public void HideBackground (float duration = 0.1f, bool destroys = true) {
            background.alpha = 1f;
            this.DoOnEveryUpdate (duration, t => {
                var amount = t / duration;
                background.alpha = Mathf.Lerp (1f, 0f, amount);
            }, () => {
                background.alpha = 0f;
                background.gameObject.SetActive (false);
                if (destroys) {
                    Destroy (gameObject);
                }
            });
        }
        public void ShowDialog (float duration = 0.1f) {
            dialog.gameObject.SetActive (true);
            dialog.alpha = 0f;
            // The buttons stay disabled through the fade-in and are re-enabled only in the
            // completion callback.
            plivacyPolicyButton.interactable = false;
            acceptButton.interactable = false;

            this.DoOnEveryUpdate (duration, t => {
                var amount = t / duration;
                dialog.alpha = Mathf.Lerp (0f, 1f, amount);
            }, () => {
                dialog.alpha = 1f;
                plivacyPolicyButton.interactable = true;
                acceptButton.interactable = true;
            });
        }

        public void HideDialog (float duration = 0.1f) {
            // The buttons are disabled immediately, before the fade-out begins, so no click lands
            // on a fading dialog.
            plivacyPolicyButton.interactable = false;
            acceptButton.interactable = false;
            this.DoOnEveryUpdate (duration, t => {
                var amount = t / duration;
                dialog.alpha = Mathf.Lerp (1f, 0f, amount);
            }, () => {
                dialog.alpha = 0f;
                dialog.gameObject.SetActive (false);
            });
        }

        public void ShowIndicator () {
            // Any previous rotation is stopped first, so repeated calls do not stack two
            // coroutines turning the indicator.
            if (rotateIndicator != null) {
                StopCoroutine (rotateIndicator);
            }

            indicator.gameObject.SetActive (true);
            // With the 0.1 interval passed to DoRepeatedly and a 30-degree step about Z, one full
            // turn takes 12 steps, or about 1.2 seconds.
            rotateIndicator = this.DoRepeatedly (0.1f, _ => {
                indicator.Rotate (Vector3.forward * 30f);
            });
        }

        public void HideIndicator () {
            // The rotation is left at whatever angle it reached when the coroutine was stopped.
            if (rotateIndicator != null) {
                StopCoroutine (rotateIndicator);
            }
            indicator.gameObject.SetActive (false);
        }
    }
}
