/*
 * Builds the stock rule for showing an interstitial ad: both the time since the last interstitial
 * and the time since the last successful reward ad must pass a GreaterThanOrEqualTo comparison
 * against a 30-second span.
 */
namespace HyperCasual.Conditions {
    public static class DefaultConditionFactory {
        public static Condition CreateDefaultConditionToShowInterstitalAds () {
            // One 30-second span is passed to both interval conditions.
            var span = UnityTimeSpan.CreateFromTotalSeconds (30f);
            return ConditionFactory.All (
                ConditionFactory.IntervalFromLastInterstitialAd (span, Calculator.CompareOperation.GreaterThanOrEqualTo),
                ConditionFactory.IntervalFromLastRewardAdSuccess (span, Calculator.CompareOperation.GreaterThanOrEqualTo)
            );
        }
    }
}
