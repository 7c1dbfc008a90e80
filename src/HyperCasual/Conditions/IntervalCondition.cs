/*
 * Base for conditions that compare an elapsed time with a stored UnityTimeSpan; the 0-second and
 * LessThanOrEqualTo initialisers are always replaced by the constructor arguments.
 */
namespace HyperCasual.Conditions {
    public abstract class IntervalCondition : Condition {
        protected UnityTimeSpan span = UnityTimeSpan.CreateFromTotalSeconds (0);
        protected Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo;

        public IntervalCondition (UnityTimeSpan span, Calculator.CompareOperation compare) {
            this.span = span;
            this.compare = compare;
        }

        public override string ToString() {
            // Like CountCondition, this prints only the generic prefix, the comparison mark and
            // the span, never the subclass name.
            return string.Format ("[{0}{1}{2}]", "IntervalCondition", Calculator.ToMarkString (compare), span);
        }
    }
}
