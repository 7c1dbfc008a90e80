/*
 * Shared base for conditions that compare a measured game count with a fixed count through a
 * stored Calculator.CompareOperation; subclasses supply only the measurement.
 */
namespace HyperCasual.Conditions {
    public abstract class CountCondition : Condition {
        protected int count = 0;
        protected Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo;

        public CountCondition (int count, Calculator.CompareOperation compare) {
            this.count = count;
            this.compare = compare;
        }

        public override string ToString() {
            // The prefix is the literal CountCondition for every subclass, so logs show the
            // comparison mark and count but not which count was measured.
            return string.Format ("[{0}{1}{2}]", "CountCondition", Calculator.ToMarkString (compare), count);
        }
    }
}
