/*
 * Checks an InputField's text against a regular expression and shows a child object named
 * Incorrect whenever the text doesn't match.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
    [RequireComponent(typeof(InputField))]
    public class ValidatedInputField : MonoBehaviour {
        public string RequiredPattern;

        private Regex regex;
        private InputField inputField;
        private GameObject incorrect;

        public bool IsValid() {
            return regex.IsMatch(inputField.text);
        }
        public string text {
            get {
                return inputField.text;
            }
            set {
                inputField.text = value;
            }
        }

        private void Awake() {
            // The regex is built only once here, so changing RequiredPattern later has no effect,
            // and an unanchored pattern matches anywhere in the text.
            regex = new Regex(RequiredPattern);
            inputField = GetComponent<InputField>();
            incorrect = transform.Find("Incorrect").gameObject;

            inputField.onValueChanged.AddListener(OnValueChanged);
        }

        private void Start() {
            // Sets the marker for the starting text, because onValueChanged fires only when the
            // text changes later.
            OnValueChanged(inputField.text);
        }

        private void OnValueChanged(string value) {
            incorrect.SetActive(!IsValid());
        }
    }
}
