/*
 * Registers the conditions under which AdManager may show an interstitial ad for named game
 * events. The keys are private constants that other code reads through the Get...Key properties,
 * so callers pass the same strings that Init registered. Init builds one combined condition for
 * the four level-result keys and a stricter play-count variant for ChangeCarKey. AddCoin, MoreCoin
 * and NewColor get no condition here.
 */
using HyperCasual.Ads;
using static HyperCasual.Calculator;
using HyperCasual.Conditions;
using Dralavel;

public class DralavelAdManager : SingletonMonoBehaviour<DralavelAdManager>
{
    /// <summary>
    /// Shared by the since-open and since-last-interstitial checks in Init.
    /// </summary>
    const float interval = 30f;

    const string LevelClearKey = "LevelClear";
    const string CrashKey = "Crashed";
    const string SubmergedKey = "Submerged";
    const string FrameOutKey = "FrameOut";
    const string AddCoinKey = "AddCoin";
    const string MoreCoinKey = "MoreCoin";
    const string NewColorKey = "NewColor";
    const string ChangeCarKey = "ChangeCar";

    #region Key Properties
    public string GetLevelClearKey => LevelClearKey;
    public string GetCrashKey => CrashKey;
    public string GetSubmergedKey => SubmergedKey;
    public string GetFrameOutKey => FrameOutKey;
    public string GetAddCoinKey => AddCoinKey;
    public string GetMoreCoinKey => MoreCoinKey;
    public string GetNewColorKey => NewColorKey;
    public string GetChangeCarKey => ChangeCarKey;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.Manager);
    }

    public void Init(int adType)
    {
        var installCondition = ConditionFactory.IntervalFromInstall(45, CompareOperation.GreaterThanOrEqualTo);
        var lastAdCondition = ConditionFactory.IntervalFromLastInterstitialAd(interval, CompareOperation.GreaterThanOrEqualTo);
        var openedCondition = ConditionFactory.IntervalFromOpen(interval, CompareOperation.GreaterThanOrEqualTo);
        var playCountCondition = ConditionFactory.PlayCountFromLastInterstitialAd(3, CompareOperation.GreaterThanOrEqualTo);

        // The time-based path needs at least 45 since install, and at least 30 since open and
        // since the last interstitial.
        var defaultCondition = new AllCondition(installCondition, openedCondition, lastAdCondition);
        var baseCondition = new AllCondition(installCondition, playCountCondition);
        // Either path is enough. For example, with 45 past install but only 10 since the last ad,
        // the condition still passes once 3 plays have happened since that ad.
        var baseInterval = new AnyCondition(defaultCondition, baseCondition);

        AdManager.Instance.SetConditionToShow(LevelClearKey, baseInterval);
        AdManager.Instance.SetConditionToShow(CrashKey, baseInterval);
        AdManager.Instance.SetConditionToShow(SubmergedKey, baseInterval);
        AdManager.Instance.SetConditionToShow(FrameOutKey, baseInterval);

        // The show-room variant differs only in needing 4 plays instead of 3 on the play-count
        // path; the time-based default path is shared.
        var showRoomPlayCountCondition = ConditionFactory.PlayCountFromLastInterstitialAd(4, CompareOperation.GreaterThanOrEqualTo);
        var showRoomPlayCondition = new AllCondition(installCondition, showRoomPlayCountCondition);

        var showRoomBaseCondition = new AnyCondition(defaultCondition, showRoomPlayCondition);
        AdManager.Instance.SetConditionToShow(ChangeCarKey, showRoomBaseCondition);
    }
}
