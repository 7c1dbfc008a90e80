/*
 * Composite condition that holds while at least one non-null child condition holds.
 */
using System.Collections.Generic;
using System.Linq;

namespace HyperCasual.Conditions {
    public class AnyCondition : Condition {
        List<Condition> conditions = new List<Condition> ();

        public AnyCondition (params Condition[] conditions) {
            // Null children are dropped here, so IsSatisfied never has to check for them.
            this.conditions = new List<Condition> (conditions).Where (c => c != null).ToList ();
        }

        public override bool IsSatisfied () {
            // Enumerable.Any stops at the first true child and returns false for an empty list, so
            // an AnyCondition with no children is never satisfied.
            return conditions.Any (c => c.IsSatisfied ());
        }

        public override string ToString () {
            var strings = new List<string> ();
            foreach (var condition in conditions) {
                strings.Add (condition.ToString ());
            }
            // Produces the same bracketed, comma-joined layout as AllCondition, under the
            // AnyCondition prefix.
            return string.Format ("[{0}({1})]", "AnyCondition", string.Join (",", strings.ToArray ()));
        }
    }
}
