/*
 * Makes a Button interactable only while every listed validated input field matches its pattern,
 * checking again every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
    [RequireComponent(typeof(Button))]
    public class ValidatedInputDependent : MonoBehaviour {
        public bool AllowWhenPushDisabled;

        public ValidatedInputField[] ValidatedInputFields;

        private Button button;

        private void Start() {
            // With AllowWhenPushDisabled set and neither Firebase nor Amazon push enabled, the
            // component disables itself before caching the button, so Update never runs and the
            // button keeps its current state.
            if (AllowWhenPushDisabled && !PushNotificationsEnabled()) {
                enabled = false;
                return;
            }
            button = GetComponent<Button>();
        }

        private void Update() {
            // Input fields don't always trigger validation so do it on every update
            var allInputFiendsValid = true;
            // Stops at the first invalid field, and an empty array leaves the button interactable.
            foreach (var validatedInputField in ValidatedInputFields) {
                if (!validatedInputField.IsValid()) {
                    allInputFiendsValid = false;
                    break;
                }
            }
            button.interactable = allInputFiendsValid;
        }

        private bool PushNotificationsEnabled() {
            return Settings.Instance.PushNotificationsEnabledFirebase || Settings.Instance.PushNotificationsEnabledAmazon;
        }
    }
}
