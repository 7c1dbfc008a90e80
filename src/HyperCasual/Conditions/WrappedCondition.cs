/*
 * Adapts any bool-returning delegate into a Condition, so arbitrary game state can take part in
 * All, Any and Not.
 */
namespace HyperCasual.Conditions {
    public class WrappedCondition : Condition {
        System.Func<bool> func;

        public WrappedCondition (System.Func<bool> func) {
            this.func = func;
        }

        public override bool IsSatisfied () {
            return func ();
        }
    }
}
