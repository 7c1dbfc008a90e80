/*
 * A central catalogue of analytics event names, parameter names and EventKey instances. Each key
 * binds one event name to an ordered list of parameter names, and in every key shown the number of
 * type arguments equals the number of names. Adapters read names by position, so callers must pass
 * values in constructor order. Some keys are static readonly fields built at type initialisation,
 * some are cached on first property access, and the Create methods build a new key on every call
 * from "{0}" templates.
 */
namespace HyperCasual.Analytics
{
    /// <summary>
    /// Default collection of EventKey.
    /// </summary>
    public static class DefaultEventKeys
    {
        // - Use reusable constant as much as possible 
        // - Static initialization is used for dynamic parameter count-specific EventKey
        public static class EventName
        {
            /// <summary>
            /// ClearStageFirst, PostRateScore, UnlockAchievement and CompleteTutorial are the names
            /// the Facebook adapter renames. The others reach it unchanged.
            /// </summary>
            public const string PostBestScore = "post_best_score";
            public const string PostRateScore = "post_rate_score";
            public const string StartStage = "stage_start";
            public const string EndStage = "stage_end";
            public const string StartStageFirst = "stage_first_start";
            public const string ClearStageFirst = "stage_first_end";
            public const string Play10Times = "play_10_times";
            public const string StartInterstitialAd = "ad_interstitial_start";
            public const string NotLoadedInterstitialAd = "ad_interstitial_notloaded";
            public const string ClickInterstitialAd = "ad_interstitial_click";
            public const string EndInterstitialAd = "ad_interstitial_end";
            public const string StartRewardAd = "ad_reward_start";
            public const string NotLoadedRewardAd = "ad_reward_notloaded";
            public const string ClickRewardAd = "ad_reward_click";
            public const string EndRewardAd = "ad_reward_end";
            public const string ShowBanner = "ad_banner_show";
            public const string ClickBanner = "ad_banner_click";
            public const string StartCrossPromotionAd = "ad_crosspromotion_start";
            public const string ClickCrossPromotionAd = "ad_crosspromotion_click";
            public const string GetSkin = "skin_get";
            public const string ChangeSkin = "skin_change";
            #region dynamic
            /// <summary>
            /// Filled by the Create*AnyItem methods. For example, item type "gem" gives "gem_get"
            /// and "gem_consume".
            /// </summary>
            public const string GetAnyItem = "{0}_get";
            public const string ConsumeAnyItem = "{0}_consume";
            #endregion
            /// <summary>
            /// These are get-only properties returning fixed strings, not const fields, so they
            /// cannot be used where a compile-time constant is required.
            /// </summary>
            public static string BeginTutorial => "begin_tutorial";
            public static string CompleteTutorial => "complete_tutorial";
            /// <summary>
            /// Both PostStageScoreKey and PostScoreKey use this event name, with different
            /// parameter layouts.
            /// </summary>
            public static string PostScore => "post_score";
            public static string UnlockAchievement => "unlock_achievement";
        }
        public static class ParameterName
        {
            /// <summary>
            /// Parameter names double as dictionary keys in the adapters. TalkingData uses them as
            /// written, and Facebook first passes them through its own map.
            /// </summary>
            public const string ScoreGroup = "score_group";
            public const string ContinueCount = "continue_count";
            public const string SuperplayCount = "superplay_count";
            public static string Success => "success";
            /// <summary>
            /// The only name in the Facebook adapter's sum set, where its numeric value is
            /// truncated to an int.
            /// </summary>
            public static string Score => "score";
            /// <summary>
            /// AchievementId and SkinId both map to Facebook's ContentID.
            /// </summary>
            public static string AchievementId => "achievement_id";
            public static string StageName => "stage_name";
            public static string FailureCountBeforeClear => "failure_count";
            /// <summary>
            /// The single parameter of every key built by CreateExtKey and CreateExtBestKey.
            /// </summary>
            public const string Value = "value";
            public const string AdKey = "ad_key";
            public const string AdWatchAll = "ad_watch_all";
            public const string AppIdentifierKey = "app_identifier";
            public const string AdFileNameKey = "ad_file_name";
            public const string SkinId = "skin_id";
            #region dynamic
            public static string Quantity => "quantity";
            /// <summary>
            /// With item type "gem", this becomes "gem_id" and is paired with Quantity.
            /// </summary>
            public const string AnyItemId = "{0}_id";
            #endregion
            public const string AchievementGroup = "achievement_group";
        }

        static EventKey<string, string> unlockGroupAchievementKey;
        /// <summary>
        /// Uses the same event name as UnlockAchievementKey but puts the group first.
        /// MainParamIndex is set once, when the key is first built. Counting from zero, 1 selects
        /// AchievementId.
        /// </summary>
        public static EventKey<string, string> UnlockGroupAchievementKey
        {
            get
            {
                if (unlockGroupAchievementKey == null)
                {
                    unlockGroupAchievementKey = new(
                        EventName.UnlockAchievement,
                        ParameterName.AchievementGroup,
                        ParameterName.AchievementId
                        );
                    unlockGroupAchievementKey.MainParamIndex = 1;
                }
                return unlockGroupAchievementKey;
            }
        }

        /// <summary>
        /// Returns a new, uncached key on each call. "gem" gives event "gem_get" with parameters
        /// "gem_id" and "quantity". A null item type is formatted as an empty string, which gives
        /// "_get" and "_id".
        /// </summary>
        public static EventKey<string, int> CreateGetAnyItemEventKey(string inGameItemType)
        {
            return new(string.Format(EventName.GetAnyItem, inGameItemType),
                            string.Format(ParameterName.AnyItemId, inGameItemType),
                            ParameterName.Quantity);
        }

        /// <summary>
        /// Mirrors the get key. "gem" gives event "gem_consume" with parameters "gem_id" and
        /// "quantity".
        /// </summary>
        public static EventKey<string, int> CreateConsumeAnyItemEventKey(string inGameItemType)
        {
            return new(string.Format(EventName.ConsumeAnyItem, inGameItemType),
                            string.Format(ParameterName.AnyItemId, inGameItemType),
                            ParameterName.Quantity);
        }

        const string EventNameFormatExt = "post_ext_{0}";
        /// <summary>
        /// The key is lowercased, so "HighCombo" becomes "post_ext_highcombo". The "post_ext_"
        /// prefix takes 9 characters, leaving 23 for the key within the 32-character limit.
        /// </summary>
        public static EventKey<int> CreateExtKey(string key)
        {
            // UnityAnalytics（CloudAnalyitics）のカスタムイベント名の最大文字数は32
            return new(string.Format(EventNameFormatExt, key.ToLower()),
                    ParameterName.Value);
        }
        /// <summary>
        /// Prefix and suffix together take 14 characters, so a key of up to 18 characters fits
        /// within 32. "Combo" becomes "post_ext_combo_best".
        /// </summary>
        const string EventNameFormatExtBest = "post_ext_{0}_best";
        public static EventKey<int> CreateExtBestKey(string key)
        {
            // UnityAnalytics（CloudAnalyitics）のカスタムイベント名の最大文字数は32
            return new(string.Format(EventNameFormatExtBest, key.ToLower()),
                    ParameterName.Value);
        }

        /// <summary>
        /// Backing fields that stay null until the matching property is first read. Each is built
        /// once, then reused.
        /// </summary>
        static EventKey<string> startStageKey;
        static EventKey<string> firstStartStageKey;
        static EventKey<string, int> firstClearStageKey;
        public static EventKey<string> StartStageKey
        {
            get
            {
                if (startStageKey == null)
                {
                    // Built on first read. Later reads return this same instance.
                    startStageKey = new(EventName.StartStage,
                                        ParameterName.StageName);
                }

                return startStageKey;
            }
        }

        static EventKey<string, string> endStageKey;
        /// <summary>
        /// Success is typed as a string here, unlike the bool in CompleteTutorialKey, so the
        /// Facebook adapter's bool-to-1/0 conversion does not apply to it.
        /// </summary>
        public static EventKey<string, string> EndStageKey
        {
            get
            {
                if (endStageKey == null)
                {
                    endStageKey = new(EventName.EndStage,
                                        ParameterName.StageName, ParameterName.Success);
                }
                return endStageKey;
            }
        }
        public static EventKey<string> FirstStartStageKey
        {
            get
            {
                if (firstStartStageKey == null)
                {
                    firstStartStageKey = new(EventName.StartStageFirst,
                                        ParameterName.StageName);
                }

                return firstStartStageKey;
            }
        }

        /// <summary>
        /// In the Facebook adapter this event becomes AchievedLevel, and its stage name becomes
        /// Level. The failure count keeps its own name.
        /// </summary>
        public static EventKey<string, int> FirstClearStageKey
        {
            get
            {
                if (firstClearStageKey == null)
                {
                    firstClearStageKey = new(EventName.ClearStageFirst,
                                        ParameterName.StageName, ParameterName.FailureCountBeforeClear);
                }
                return firstClearStageKey;
            }
        }
        static EventKey<string, long, int> postStageScoreKey;
        /// <summary>
        /// The score is a long. In the Facebook adapter it is narrowed to int, so values outside
        /// int range wrap.
        /// </summary>
        public static EventKey<string, long, int> PostStageScoreKey
        {
            get
            {
                if (postStageScoreKey == null)
                {
                    postStageScoreKey = new(EventName.PostScore, ParameterName.StageName, ParameterName.Score, ParameterName.ContinueCount);
                }
                return postStageScoreKey;
            }
        }
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey BeginTutorialKey = new(EventName.BeginTutorial);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<bool> CompleteTutorialKey = new(EventName.CompleteTutorial, ParameterName.Success);

        /// <summary>
        /// Shares the "post_score" event with PostStageScoreKey, but takes an int score first and a
        /// score group second. The order of values passed must match this layout.
        /// </summary>
        public static readonly EventKey<int, string, int> PostScoreKey = new(EventName.PostScore,
                        ParameterName.Score, ParameterName.ScoreGroup, ParameterName.ContinueCount);
        /// <summary>
        /// A single int score. The Facebook adapter passes this event name through unchanged.
        /// </summary>
        public static readonly EventKey<int> PostBestScoreKey = new(EventName.PostBestScore,
                        ParameterName.Score);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> UnlockAchievementKey = new(EventName.UnlockAchievement,
                        ParameterName.AchievementId);

        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<int> PostRateScoreKey = new(EventName.PostRateScore,
            ParameterName.Score);

        /// <summary>
        /// A cached, parameter-free key, built on first property read.
        /// </summary>
        static EventKey play10TimesKey;
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static EventKey Play10TimesKey
        {
            get
            {
                if (play10TimesKey == null)
                {
                    // The key carries only an event name, so UnityAnalyticsAdapter.Send skips its
                    // dictionary step for this event.
                    play10TimesKey = new(EventName.Play10Times);
                }
                return play10TimesKey;
            }
        }
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> StartInterstitialAdKey = new(EventName.StartInterstitialAd,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> ClickInterstitialAdKey = new(EventName.ClickInterstitialAd,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string,string> StartCrossPromotionAdKey = new(EventName.StartCrossPromotionAd,
                    ParameterName.AppIdentifierKey,ParameterName.AdFileNameKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string, string> ClickCrossPromotionAdKey = new(EventName.ClickCrossPromotionAd,
                    ParameterName.AppIdentifierKey, ParameterName.AdFileNameKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> EndInterstitialAdKey = new(EventName.EndInterstitialAd,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> NotLoadedInterstitialAdKey = new(EventName.NotLoadedInterstitialAd,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> StartRewardAdKey = new(EventName.StartRewardAd,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> ClickRewardAdKey = new(EventName.ClickRewardAd,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string, bool> EndRewardAdKey = new(EventName.EndRewardAd,
                    ParameterName.AdKey, ParameterName.AdWatchAll);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> NotLoadedRewardAdKey = new(EventName.NotLoadedRewardAd,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> ShowBannerKey = new(EventName.ShowBanner,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> ClickBannerKey = new(EventName.ClickBanner,
                    ParameterName.AdKey);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string, int> GetSkinKey = new(EventName.GetSkin,
                ParameterName.SkinId, ParameterName.Quantity);
        /// <summary>
        /// ※各アプリの計測イベント一覧に記載済み
        /// </summary>
        public static readonly EventKey<string> ChangeSkinKey = new(EventName.ChangeSkin,
                        ParameterName.SkinId);
    }
}
