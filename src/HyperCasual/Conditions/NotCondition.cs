/*
 * Condition that inverts one wrapped condition.
 */
namespace HyperCasual.Conditions {
    public class NotCondition : Condition {
        Condition condition = null;

        public NotCondition (Condition condition) {
            // A null argument becomes a SatisfiedCondition, so NotCondition(null) is never
            // satisfied and IsSatisfied needs no null check.
            if (condition == null) {
                condition = new SatisfiedCondition ();
            }
            this.condition = condition;
        }

        public override bool IsSatisfied () {
            return !condition.IsSatisfied ();
        }

        public override string ToString () {
            // Nests the inner text, for example [NotCondition[ProbabilityCondition0.3]].
            return string.Format ("[{0}{1}]", "NotCondition", condition.ToString ());
        }
    }
}
