/*
 * Compares the total games recorded by UserDataManager since install with the configured count.
 */
namespace HyperCasual.Conditions {
    public class PlayCountFromInstallCondition : CountCondition {
        public PlayCountFromInstallCondition (int count, Calculator.CompareOperation compare) : base (count, compare) {

        }

        public override bool IsSatisfied () {
            var value = User.UserDataManager.Instance.GetTotalGames ();
            return Calculator.Calculate (value, compare, count);
        }
    }
}
