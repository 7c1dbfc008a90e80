/*
 * Property attribute that holds an upper float bound for a serialized field, or 0 when built
 * without an argument.
 */
using UnityEngine;

namespace HyperCasual.Attributes {
    public class Max : PropertyAttribute {
        public float max;

        public Max () {
            max = 0f;
        }

        public Max (float max) {
            this.max = max;
        }
    }
}
