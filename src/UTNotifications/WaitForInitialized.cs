/*
 * Hides its GameObject until the notifications Manager reports that it has initialized, then shows
 * it again.
 */
using UnityEngine;

namespace UTNotifications {
    public class WaitForInitialized : MonoBehaviour {
        private void Start() {
            // If the Manager is already initialized, the object stays active and subscribes to
            // nothing.
            if (!Manager.Instance.Initialized) {
                Manager.Instance.OnInitialized += OnInitialized;
                gameObject.SetActive(false);
            }
        }

        private void OnDestroy() {
            if (Manager.Instance != null) {
                // Unsubscribing here stops the event from calling a destroyed object if
                // initialization never arrived.
                Manager.Instance.OnInitialized -= OnInitialized;
            }
        }

        private void OnInitialized() {
            gameObject.SetActive(true);
            Manager.Instance.OnInitialized -= OnInitialized;
        }
    }
}
