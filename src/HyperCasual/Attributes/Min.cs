/*
 * Property attribute that holds a lower float bound for a serialized field, or 0 when built
 * without an argument.
 */
using UnityEngine;

namespace HyperCasual.Attributes {
    public class Min : PropertyAttribute {
        public float min;

        public Min () {
            min = 0f;
        }

        public Min (float min) {
            this.min = min;
        }
    }
}
