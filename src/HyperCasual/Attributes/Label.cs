/*
 * Property attribute that stores one caller-supplied text string for a serialized field.
 */
using UnityEngine;

namespace HyperCasual.Attributes {
    public class Label : PropertyAttribute {
        public string label;

        public Label (string label) {
            this.label = label;
        }
    }
}
