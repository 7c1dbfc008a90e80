using System;
using System.Collections.Generic;

using HyperCasual.Analytics;
using HyperCasual.User;
using HyperCasual.Storages;

namespace HyperCasual.StageSystem {
    /// <summary>
    /// Keeps per-stage play records under one name, so separate names (for example "Hard" and
    /// "Easy") never share storage keys.
    /// </summary>
    public class StageScoreManager {
        //===== Constants ==========
        public const string DefaultKey = "Normal";
        const string LastPlayStageIDKey = "LastPlayStageID";
        const string LastClearStageIDKey = "LastClearStageID";
        const string MaxClearStageIDKey = "MaxClearStageID";
        const string DataSuffix = ".Data";

        /// <summary>
        /// Backing field for Default only; managers built through the constructors are separate
        /// instances with their own store caches.
        /// </summary>
        private static StageScoreManager instance = null;

        //===== System-side datas ==========
        private KeyValueStore metaDataStore = null;
        /// <summary>
        /// Cache of bucket stores keyed by ToKVSKey, so each bucket is fetched from the repository
        /// once per manager.
        /// </summary>
        private Dictionary<string, KeyValueStore> scoreStores = new Dictionary<string, KeyValueStore>();
        private IKeyValueStoreRepository kvsRepository;

        //===== Properties ==========
        private string _name;

        /// <summary>
        /// Called as (current best, new score) and returns true when the new score should replace
        /// the best.
        /// </summary>
        private Func<long, long, bool> isBetterScore;


        /// <summary>
        /// Created lazily on first access under DefaultKey, with the higher-is-better comparison
        /// and the shared repository.
        /// </summary>
        public static StageScoreManager Default {
            get {
                if (instance == null) {
                    instance = new StageScoreManager(DefaultKey);
                }

                return instance;
            }
        }

        public string Name {
            get {
                return this._name;
            }
        }

        public bool CoorperateWithUserDataManager { get; set; }
        public bool CoorperateWithAnalyticsManager { get; set; }

        /// <summary>
        /// Stage ID played last time.
        /// </summary>
        /// <value></value>
        public int LastPlayStageID {
            get {
                return metaDataStore.GetInt(LastPlayStageIDKey, 0);
            }

            set {
                metaDataStore.Set(LastPlayStageIDKey, value);
            }
        }

        /// <summary>
        /// Stage ID last cleared in the last play.
        /// </summary>
        /// <value></value>
        public int LastClearStageID {
            get {
                return metaDataStore.GetInt(LastClearStageIDKey, 0);
            }

            set {
                metaDataStore.Set(LastClearStageIDKey, value);
            }
        }

        /// <summary>
        /// Max stage ID in cleared.
        /// </summary>
        /// <value></value>
        public int MaxClearStageID {
            get {
                return metaDataStore.GetInt(MaxClearStageIDKey, 0);
            }

            set {
                metaDataStore.Set(MaxClearStageIDKey, value);
            }
        }

        //===== Constructor / Initializer ==========
        /// <summary>
        /// The constructor for HyperCasual extensions. (Please consider using StageScoreManagers().
        /// </summary>
        /// <param name="name"></param>
        public StageScoreManager(string name)
            : this(name, (long pre, long next) => pre < next, KeyValueStore.Repo) {

        }

        /// <summary>
        /// Stage counters live in the meta store "{name}.MetaData", and per-stage records live in
        /// the bucket stores from GetStore.
        /// </summary>
        public StageScoreManager(string name, Func<long, long, bool> isBetterScore, IKeyValueStoreRepository keyValueStoreRepository) {
            _name = name;
            this.isBetterScore = isBetterScore;
            this.kvsRepository = keyValueStoreRepository;

            CoorperateWithUserDataManager = true;
            CoorperateWithAnalyticsManager = true;

            metaDataStore = kvsRepository.Get($"{name}.MetaData");
        }

        /// <summary>
        /// Groups stages into buckets of 100 by integer division: stage 1234 gives
        /// "Normal.Til1200", and stages 0 to 99 give "Normal.Til0". Negative IDs truncate toward
        /// zero, so -50 also lands in Til0.
        /// </summary>
        protected virtual string ToKVSKey(int stageId) {
            return $"{_name}.Til{(stageId / 100) * 100}";
        }

        /// <summary>
        /// The repository key carries the name twice, for example "Normal.Normal.Til1200", because
        /// ToKVSKey already includes it. Changing either part moves every saved record.
        /// </summary>
        private KeyValueStore GetStore(int stageId) {
            string kvsKeyForStore = ToKVSKey(stageId);

            if (scoreStores.ContainsKey(kvsKeyForStore)) {
                return scoreStores[kvsKeyForStore];
            }

            // not found
            KeyValueStore store = kvsRepository.Get($"{_name}.{kvsKeyForStore}");
            scoreStores[kvsKeyForStore] = store;
            return store;
        }

        private string GetStageName(int stageId) {
            // Pads the stage ID to six digits for analytics, so stage 42 becomes "Normal:000042".
            return string.Format("{0}:{1:000000}", _name, stageId);
        }

        /// <summary>
        /// Set the stage status of the stage ID as started.
        /// </summary>
        /// <param name="stageId"></param>
        public void StartStage(int stageId) {
            KeyValueStore scoreStore = GetStore(stageId);
            string key = stageId.ToString();
            ScoreSet scoreSet = null;
            // isStartStageCalled marks a play as already counted, so a following Fail or Success
            // does not count it again.
            if (scoreStore.HasKey(key)) {
                scoreSet = scoreStore.Get<ScoreSet>(key);
                scoreSet.playCount++;
                scoreSet.isStartStageCalled = true;
            } else {
                scoreSet = new ScoreSet();
                scoreSet.playCount = 1;
                scoreSet.isStartStageCalled = true;
            }

            scoreStore.SetMultiKeysScope(() => {
                scoreStore.Set(key, scoreSet);
            });

            metaDataStore.SetMultiKeysScope(() => {
                LastPlayStageID = stageId;
            });

            /*
             * Send the following analytics events
             */
            if (CoorperateWithAnalyticsManager) {
                // The first-start event fires only when this call created the record or the stored
                // playCount was 0.
                if (scoreSet.playCount == 1) {
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.FirstStartStageKey, GetStageName(stageId));
                }

                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.StartStageKey, GetStageName(stageId));
            }
        }

        /// <summary>
        /// Set the stage status of the stage ID as failed.
        /// Fail() regards the previous status is Start.
        /// </summary>
        /// <param name="stageId"></param>
        /// <remarks>Currently, this method does not support "Continue" for GameOver.</remarks>
        public void Fail(int stageId) {
            KeyValueStore scoreStore = GetStore(stageId);
            string key = stageId.ToString();
            ScoreSet scoreSet = null;
            if (scoreStore.HasKey(key)) {
                scoreSet = scoreStore.Get<ScoreSet>(key);
                // Counts the play here only when StartStage was skipped, so each play is counted
                // exactly once.
                if (!scoreSet.isStartStageCalled) {
                    scoreSet.playCount++;
                }

                // Clearing the flag closes the play, so the next Fail or Success without a new
                // StartStage counts as a new play.
                scoreSet.isStartStageCalled = false;
            } else {
                // This route is not normal. 
                // Fail() should not be called before start any stage.
                scoreSet = new ScoreSet();
                scoreSet.clearCount = 0;
                scoreSet.playCount = 1;
                scoreSet.isStartStageCalled = false;
            }

            scoreStore.SetMultiKeysScope(() => {
                scoreStore.Set(key, scoreSet);
            });

            metaDataStore.SetMultiKeysScope(() => {
                LastPlayStageID = stageId;
            });

            // Stays 0 when cooperation is off, so the ten-plays event can only fire while
            // UserDataManager is in use.
            int gamePlayCount = 0;
            if (CoorperateWithUserDataManager) {
                // Record play count.
                gamePlayCount = UserDataManager.Instance.IncrementGamePlayCount(1);
            }


            /*
             * Send the following analytics events
             */
            if (CoorperateWithAnalyticsManager) {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.EndStageKey, GetStageName(stageId), "false");

                // Fires on the tenth play across all stages and managers, using the count returned
                // by UserDataManager, not this stage's playCount.
                if (gamePlayCount == 10) {
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.Play10TimesKey);
                }
            }
        }

        /// <summary>
        /// Set the stage status of the stage ID as cleared.
        /// Success() does not regard the previous status.
        /// </summary>
        /// <param name="stageId"></param>
        /// <param name="score"></param>
        /// <param name="continueCount"></param>
        /// <returns></returns>
        public bool Success(int stageId, long score, int continueCount) {
            KeyValueStore scoreStore = GetStore(stageId);
            string key = stageId.ToString();
            ScoreSet scoreSet = null;
            bool isNewRecord = false;

            if (scoreStore.HasKey(key)) {
                scoreSet = scoreStore.Get<ScoreSet>(key);
                scoreSet.clearCount++;
                scoreSet.lastScore = score;
                scoreSet.totalScore += score;
                scoreSet.totalContinueCount += continueCount;
                scoreSet.lastContinueCount = continueCount;

                if (!scoreSet.isStartStageCalled) {
                    scoreSet.playCount++;
                }

                scoreSet.isStartStageCalled = false;

                // With a fresh record, bestScore starts at the ScoreSet default before the
                // comparison. Under lower-is-better, a score can only win if it is below that
                // default.
                if (isBetterScore.Invoke(scoreSet.bestScore, score)) {
                    scoreSet.bestScore = score;
                    isNewRecord = true;
                }
            } else {
                // This route is not normal. (Success() should not be called before start any stage.)
                scoreSet = new ScoreSet();
                scoreSet.clearCount = 1;
                scoreSet.playCount = 1;
                scoreSet.lastScore = score;
                scoreSet.totalScore = score;
                scoreSet.bestScore = score;
                scoreSet.lastContinueCount = continueCount;
                scoreSet.totalContinueCount = continueCount;

                scoreSet.isStartStageCalled = false;
            }

            scoreStore.SetMultiKeysScope(() => {
                scoreStore.Set(key, scoreSet);
            });

            metaDataStore.SetMultiKeysScope(() => {
                LastPlayStageID = stageId;
                LastClearStageID = stageId;

                // The maximum only grows; a later clear of a lower stage updates LastClearStageID
                // but leaves MaxClearStageID alone.
                if (MaxClearStageID < stageId) {
                    MaxClearStageID = stageId;
                }
            });

            int gamePlayCount = 0;

            if (CoorperateWithUserDataManager) {
                // Record play count.
                gamePlayCount = UserDataManager.Instance.IncrementGamePlayCount(1);
                // Record continue count.
                UserDataManager.Instance.IncrementContinueCount(continueCount);
            }

            /*
             * Send the following analytics events
             */
            if (CoorperateWithAnalyticsManager) {
                if (scoreSet.clearCount == 1) {
                    // The last argument is the number of failed plays before the first clear: 5
                    // plays with this first clear gives 4.
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.FirstClearStageKey, GetStageName(stageId), scoreSet.playCount - scoreSet.clearCount);
                }

                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.EndStageKey, GetStageName(stageId), "true");
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.PostStageScoreKey, GetStageName(stageId), score, continueCount);

                if (gamePlayCount == 10) {
                    AnalyticsManager.Instance.SendEvent(DefaultEventKeys.Play10TimesKey);
                }
            }

            return isNewRecord;
        }

        /// <summary>
        /// Returns whether the manager has score set of the stage ID currently.
        /// If false, the stage has never played till now.
        /// </summary>
        /// <param name="stageId"></param>
        /// <returns></returns>
        public bool HasScoreSet(int stageId) {
            KeyValueStore scoreStore = GetStore(stageId);
            return scoreStore.HasKey(stageId.ToString());
        }

        /// <summary>
        /// Returns the score set of the stage ID currently.
        /// If there is no score set, it returns null.
        /// </summary>
        /// <param name="stageId"></param>
        /// <returns></returns>
        public ScoreSet GetScoreSet(int stageId) {
            KeyValueStore scoreStore = GetStore(stageId);

            if (scoreStore.HasKey(stageId.ToString())) {
                return scoreStore.Get<ScoreSet>(stageId.ToString());
            }

            return null;
        }

        /// <summary>
        /// Returns the best score of the stage ID currently.
        /// If there is no score set, it returns defaultValue.
        /// </summary>
        /// <param name="stageId"></param>
        /// <param name="defaultValue">Default:0</param>
        /// <returns></returns>
        public long GetBestScore(int stageId, long defaultValue = 0) {
            ScoreSet scoreSet = GetScoreSet(stageId);

            if (scoreSet == null) {
                return defaultValue;
            }

            return scoreSet.bestScore;
        }

        // Data
        /// <summary>
        /// Save stage data to KVS.
        /// </summary>
        /// <param name="stageId"></param>
        /// <param name="data"></param>
        public void SaveStageData(int stageId, object data) {
            // Stage data shares the bucket store with score records, under the key
            // "{stageId}.Data", so it never collides with the plain-ID score key.
            KeyValueStore store = GetStore(stageId);
            store.Set($"{stageId}{DataSuffix}", data);
        }

        /// <summary>
        /// It returns stage data of the stage at the stage ID from KVS.
        /// </summary>
        /// <param name="stageId"></param>
        /// <returns></returns>
        public T LoadStageData<T>(int stageId) {
            KeyValueStore store = GetStore(stageId);
            return store.Get<T>($"{stageId}{DataSuffix}");
        }

        /// <summary>
        /// It deletes stage data at the stage ID.
        /// </summary>
        /// <param name="stageId"></param>
        public void DeleteStageData(int stageId) {
            KeyValueStore store = GetStore(stageId);
            store.Remove($"{stageId}{DataSuffix}");
        }
    }
}
