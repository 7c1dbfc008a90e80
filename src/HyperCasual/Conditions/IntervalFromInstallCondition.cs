/*
 * Compares the time since install, as reported by UserDataManager, with the configured span using
 * the stored comparison.
 */
namespace HyperCasual.Conditions {
    public class IntervalFromInstallCondition : IntervalCondition {
        public IntervalFromInstallCondition (UnityTimeSpan span, Calculator.CompareOperation compare) : base (span, compare) {

        }

        public override bool IsSatisfied () {
            var interval = User.UserDataManager.Instance.GetTimeSpanFromInstall ();
            // Both sides are compared as TimeSpan values, with the measured interval first.
            return Calculator.Calculate (interval, compare, span.ToTimeSpan ());
        }
    }
}
