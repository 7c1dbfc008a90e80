/*
 * Counts the games played since the last interstitial ad and compares that number with the
 * configured count.
 */
namespace HyperCasual.Conditions {
    public class PlayCountFromLastInterstitialAdCondition : CountCondition {
        public PlayCountFromLastInterstitialAdCondition (int count, Calculator.CompareOperation compare) : base (count, compare) {

        }

        public override bool IsSatisfied () {
            var backup = Ads.AdManager.Instance.GetTotalGamesOnLastInterstitial ();
            // The total at the last interstitial is subtracted from the current total; for
            // example, 12 now minus 9 then gives 3, which is compared with count.
            var value = User.UserDataManager.Instance.GetTotalGames () - backup;
            return Calculator.Calculate (value, compare, count);
        }
    }
}
