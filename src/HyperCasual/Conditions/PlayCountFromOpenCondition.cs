/*
 * Compares UserDataManager.GetCurrentGames with the configured count using the stored comparison.
 */
namespace HyperCasual.Conditions {
    public class PlayCountFromOpenCondition : CountCondition {
        public PlayCountFromOpenCondition (int count, Calculator.CompareOperation compare) : base (count, compare) {

        }

        public override bool IsSatisfied () {
            var value = User.UserDataManager.Instance.GetCurrentGames ();
            return Calculator.Calculate (value, compare, count);
        }
    }
}
