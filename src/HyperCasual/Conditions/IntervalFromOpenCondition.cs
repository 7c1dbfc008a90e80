/*
 * Compares Unity's Time.time with the configured span, both taken as float seconds.
 */
using UnityEngine;

namespace HyperCasual.Conditions {
    public class IntervalFromOpenCondition : IntervalCondition {
        public IntervalFromOpenCondition (UnityTimeSpan span, Calculator.CompareOperation compare) : base (span, compare) {

        }

        public override bool IsSatisfied () {
            // Time.time is the scaled game time in seconds since startup, so any change to
            // Time.timeScale also changes when this condition flips.
            return Calculator.Calculate (Time.time, compare, span.ToTotalSeconds ());
        }
    }
}
