/*
 * Constant condition whose IsSatisfied returns false every time it is asked.
 */
namespace HyperCasual.Conditions {
    public class NonSatisfiedCondition : Condition {
        public override bool IsSatisfied () {
            return false;
        }
    }
}
