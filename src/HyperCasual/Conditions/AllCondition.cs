/*
 * Composite condition that holds only while every non-null child condition holds.
 */
using System.Collections.Generic;
using System.Linq;

namespace HyperCasual.Conditions {
    public class AllCondition : Condition {
        List<Condition> conditions = new List<Condition> ();

        public AllCondition (params Condition[] conditions) {
            // Null children are dropped here, so IsSatisfied never has to check for them.
            this.conditions = new List<Condition> (conditions).Where (c => c != null).ToList ();
        }

        public override bool IsSatisfied () {
            // Enumerable.All stops at the first false child and returns true for an empty list, so
            // an AllCondition with no children is always satisfied.
            return conditions.All (c => c.IsSatisfied ());
        }

        public override string ToString () {
            var strings = new List<string> ();
            foreach (var condition in conditions) {
                strings.Add (condition.ToString ());
            }
            // Joins each child's own ToString with commas, for example
            // [AllCondition([NotCondition...],[ProbabilityCondition0.5])].
            return string.Format ("[{0}({1})]", "AllCondition", string.Join (",", strings.ToArray ()));
        }
    }
}
