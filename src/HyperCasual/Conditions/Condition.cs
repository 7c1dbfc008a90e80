/*
 * Abstract base for a yes/no test that is re-evaluated each time IsSatisfied is called.
 */
namespace HyperCasual.Conditions {
    public abstract class Condition {
        public abstract bool IsSatisfied ();
    }
}
