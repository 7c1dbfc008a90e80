/*
 * Preset constructors for StageScoreManager: a lower-is-better score comparer, the fixed Hard and
 * Easy store names, and a variant that turns off user data and analytics reporting.
 */
using UnityEngine;
using HyperCasual.Storages;
using HyperCasual.User;
using HyperCasual.Analytics;

namespace HyperCasual.StageSystem {
    public class StageScoreManagers {

        public static StageScoreManager CreateLowerIsBetter(string name = StageScoreManager.DefaultKey) {
            // The comparer gets the stored best and the new score: best 120, new 95 gives 120 >
            // 95, so 95 becomes the new record.
            return new StageScoreManager(name, (long pre, long next) => pre > next, KeyValueStore.Repo);
        }

        public static StageScoreManager CreateForHardMode() {
            return new StageScoreManager("Hard");
        }

        public static StageScoreManager CreateForEasyMode() {
            return new StageScoreManager("Easy");
        }

        public static StageScoreManager CreateForNoCoorperation(string name = StageScoreManager.DefaultKey) {
            // The initializer runs after the constructor sets both flags true, so they end up
            // false.
            return new StageScoreManager(name) { CoorperateWithUserDataManager = false, CoorperateWithAnalyticsManager = false };
        }
    }
}
