/*
 * Compares the time since the last successful reward ad, taken from AdManager, with the configured
 * span using the stored comparison.
 */
namespace HyperCasual.Conditions {
    public class IntervalFromLastRewardAdSuccessCondition : IntervalCondition {
        public IntervalFromLastRewardAdSuccessCondition (UnityTimeSpan span, Calculator.CompareOperation compare) : base (span, compare) {

        }

        public override bool IsSatisfied () {
            var interval = Ads.AdManager.Instance.GetTimeSpanFromLastRewardSuccess ();
            // The span is converted with ToTimeSpan so both operands share one type.
            return Calculator.Calculate (interval, compare, span.ToTimeSpan ());
        }
    }
}
