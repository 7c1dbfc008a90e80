/*
 * Random condition that passes with the given probability on each IsSatisfied call.
 */
using UnityEngine;

namespace HyperCasual.Conditions {
    public class ProbabilityCondition : Condition {
        protected float rate = 0;

        public ProbabilityCondition (float rate) {
            // Clamp01 forces the rate into the range 0 to 1, so 1.5 acts as 1 and -0.2 acts as 0.
            this.rate = Mathf.Clamp01 (rate);
        }

        public override bool IsSatisfied () {
            // Random.value can return exactly 0, and 0 <= 0 would pass, so a zero rate is rejected
            // explicitly; at rate 1 every draw passes.
            if (rate == 0f) { return false; }
            return Random.value <= rate;
        }

        public override string ToString () {
            return string.Format ("[{0}{1}]", "ProbabilityCondition", rate);
        }
    }
}
