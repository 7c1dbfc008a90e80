/*
 * Constant condition whose IsSatisfied returns true every time it is asked.
 */
namespace HyperCasual.Conditions {
    public class SatisfiedCondition : Condition {
        public override bool IsSatisfied () {
            return true;
        }
    }
}
