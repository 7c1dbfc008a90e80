/*
 * Static shortcuts that build each concrete Condition, so callers can compose rules such as
 * All(IntervalFromOpen(60f), Probability(0.5f).Not()) without naming the classes. Count and
 * interval builders take a limit and a Calculator.CompareOperation, defaulting to
 * LessThanOrEqualTo when none is given. Each time-based builder comes as a pair: one takes a
 * UnityTimeSpan, the other takes float seconds converted with
 * UnityTimeSpan.CreateFromTotalSeconds. Every call returns a new object, so results can be nested
 * freely.
 */
namespace HyperCasual.Conditions {
  public static class ConditionFactory {
    public static Condition Satisfied () {
      return new SatisfiedCondition ();
    }

    public static Condition NonSatisfied () {
      return new NonSatisfiedCondition ();
    }

    /// <summary>
    /// Null entries in the params array are discarded by AllCondition; Any below does the same
    /// through AnyCondition.
    /// </summary>
    public static Condition All (params Condition[] conditions) {
      return new AllCondition (conditions);
    }

    public static Condition Any (params Condition[] conditions) {
      return new AnyCondition (conditions);
    }

    /// <summary>
    /// Declared as an extension method, so it can be written cond.Not(); a null receiver is turned
    /// into a SatisfiedCondition inside NotCondition, so the result is then never satisfied.
    /// </summary>
    public static Condition Not (this Condition condition) {
      return new NotCondition (condition);
    }

    /// <summary>
    /// The rate is clamped to the range 0 to 1 by ProbabilityCondition, so Probability(2f) behaves
    /// like Probability(1f).
    /// </summary>
    public static Condition Probability (float rate) {
      return new ProbabilityCondition (rate);
    }

    public static Condition PlayCountFromInstall (int count, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new PlayCountFromInstallCondition (count, compare);
    }

    public static Condition IntervalFromInstall (UnityTimeSpan span, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new IntervalFromInstallCondition (span, compare);
    }

    /// <summary>
    /// For example, IntervalFromInstall(30f) builds the same condition as
    /// IntervalFromInstall(UnityTimeSpan.CreateFromTotalSeconds(30f)).
    /// </summary>
    public static Condition IntervalFromInstall (float seconds, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new IntervalFromInstallCondition (UnityTimeSpan.CreateFromTotalSeconds (seconds), compare);
    }

    /// <summary>
    /// Measures games played since the last interstitial ad, not since install.
    /// </summary>
    public static Condition PlayCountFromLastInterstitialAd (int count, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new PlayCountFromLastInterstitialAdCondition (count, compare);
    }

    public static Condition IntervalFromLastInterstitialAd (UnityTimeSpan span, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new IntervalFromLastInterstitialAdCondition (span, compare);
    }

    public static Condition IntervalFromLastInterstitialAd (float seconds, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new IntervalFromLastInterstitialAdCondition (UnityTimeSpan.CreateFromTotalSeconds (seconds), compare);
    }

    public static Condition IntervalFromLastRewardAdSuccess (UnityTimeSpan span, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new IntervalFromLastRewardAdSuccessCondition (span, compare);
    }

    public static Condition IntervalFromLastRewardAdSuccess (float seconds, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new IntervalFromLastRewardAdSuccessCondition (UnityTimeSpan.CreateFromTotalSeconds (seconds), compare);
    }

    /// <summary>
    /// Measures the count returned by UserDataManager.GetCurrentGames rather than the install-wide
    /// total.
    /// </summary>
    public static Condition PlayCountFromOpen (int count, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new PlayCountFromOpenCondition (count, compare);
    }

    public static Condition IntervalFromOpen (UnityTimeSpan span, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new IntervalFromOpenCondition (span, compare);
    }

    /// <summary>
    /// Compares Unity's Time.time in seconds, not stored user data.
    /// </summary>
    public static Condition IntervalFromOpen (float seconds, Calculator.CompareOperation compare = Calculator.CompareOperation.LessThanOrEqualTo) {
      return new IntervalFromOpenCondition (UnityTimeSpan.CreateFromTotalSeconds (seconds), compare);
    }

    /// <summary>
    /// The delegate is invoked anew on every IsSatisfied call, so its result can change between
    /// checks.
    /// </summary>
    public static Condition Wrapped (System.Func<bool> e) {
      return new WrappedCondition (e);
    }
  }
}
