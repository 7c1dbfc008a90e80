/*
 * Exercises the storage layer directly, without a Session: each test opens a World, which provides
 * a data folder and a log and is disposed at the end. Storage builds a new ObjectStorage named
 * "Records" over that folder on each call, so a second call reads only what reached the files, and
 * this is how the tests check that values survive a reload. KeyValueStoreRepository hands out
 * named key-value stores on top of it, StageScoreManager and AutoOverwriteValueStore keep their
 * records in those stores, and StorageableObject, encrypted player prefs and the user data manager
 * are checked inside a World too.
 */
using System.IO;
using HyperCasual.StageSystem;
using HyperCasual.Storages;
using HyperCasual.User;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StorageTests
    {
        /// <summary>
        /// A minimal DataPath that only points ObjectStorage at a folder.
        /// </summary>
        class Folder : DataPath
        {
            public string Path { get; set; }
        }

        /// <summary>
        /// Nothing is cached: every call opens the folder afresh.
        /// </summary>
        static ObjectStorage Storage(World world) => new ObjectStorage("Records", new Folder { Path = world.DataPath });

        [Fact]
        public void StageRecordsCountPlaysAndClearsAndSurviveAReload()
        {
            using var world = new World();
            // The comparer decides when a new score beats the best; here the higher score wins.
            var records = new StageScoreManager("Normal", (best, next) => best < next, new KeyValueStoreRepository(Storage(world)));

            // Stage 3 is played three times (a fail, then 120, then 80) and stage 4 once with 30;
            // right after the fail the average is still 0.
            records.StartStage(3);
            records.Fail(3);
            Assert.Equal(0, records.GetScoreSet(3).AverageScore);
            records.StartStage(3);
            records.Success(3, 120, 1);
            records.StartStage(4);
            records.Success(4, 30, 0);
            records.StartStage(3);
            records.Success(3, 80, 0);

            var reloaded = new StageScoreManager("Normal", (best, next) => best < next, new KeyValueStoreRepository(Storage(world)));
            var set = reloaded.GetScoreSet(3);
            Assert.Equal(3, set.playCount);
            Assert.Equal(2, set.clearCount);
            Assert.Equal(120, set.bestScore);
            Assert.Equal(80, set.lastScore);
            // 120 + 80 = 200.
            Assert.Equal(200, set.totalScore);
            // 200 over the two clears gives 100, so the failed play counts in playCount but not in
            // the average.
            Assert.Equal(100, set.AverageScore);
            // Stage 3 is both the last played and the last cleared, because it came after stage 4.
            Assert.Equal(3, reloaded.LastPlayStageID);
            Assert.Equal(3, reloaded.LastClearStageID);
            // The manager also logs stage start and end events.
            Assert.True(world.Logged("stage_start"));
            Assert.True(world.Logged("stage_end"));
        }

        [System.Serializable]
        public class Profile
        {
            public string name;
            public int level;
        }

        [Fact]
        public void ObjectStorageEncryptsItsFilesAndADamagedFileGivesNothing()
        {
            using var world = new World();
            var storage = Storage(world);
            storage.Save("profile", new Profile { name = "driver", level = 7 });

            // The saved file is encrypted, so the plain name doesn't appear in its text.
            Assert.DoesNotContain("driver", File.ReadAllText(storage.GetPath("profile")));
            var loaded = storage.Load<Profile>("profile");
            Assert.Equal("driver", loaded.name);
            Assert.Equal(7, loaded.level);

            var kept = new Profile { name = "kept" };
            // Overwrite fills an existing instance from the file and returns true, so kept ends up
            // with the saved name.
            Assert.True(storage.Overwrite("profile", kept));
            Assert.Equal("driver", kept.name);

            File.WriteAllText(storage.GetPath("profile"), "not a cipher text");
            // A file that fails to decrypt makes Load return null and log the key, without
            // throwing.
            Assert.Null(storage.Load<Profile>("profile"));
            Assert.True(world.Logged("Fail to parse json for key:profile"));
            Assert.True(storage.Remove("profile"));
            // With the file removed, Overwrite has nothing to read and returns false.
            Assert.False(storage.Overwrite("profile", kept));
        }

        [Fact]
        public void KeyValueStoreKeepsTypedValuesWrittenInOneScope()
        {
            using var world = new World();
            var store = new KeyValueStoreRepository(Storage(world)).Get("kvs");
            // All four writes happen inside one SetMultiKeysScope call; a fresh repository on the
            // same folder then reads each one back with its type.
            store.SetMultiKeysScope(() =>
            {
                store.Set("count", 3);
                store.Set("ratio", 0.5f);
                store.Set("flag", true);
                store.Set("profile", new Profile { name = "a", level = 2 });
            });

            var reloaded = new KeyValueStoreRepository(Storage(world)).Get("kvs");
            Assert.Equal(3, reloaded.GetInt("count"));
            Assert.Equal(0.5f, reloaded.GetFloat("ratio"));
            Assert.True(reloaded.GetBool("flag"));
            Assert.Equal(2, reloaded.Get<Profile>("profile").level);
            // A missing key returns the default that was passed in.
            Assert.Equal(9, reloaded.GetInt("missing", 9));
            Assert.True(reloaded.Remove("count"));
            // Remove persists: yet another fresh repository no longer has the key.
            Assert.False(new KeyValueStoreRepository(Storage(world)).Get("kvs").HasKey("count"));
        }

        [Fact]
        public void AnAutoOverwriteStoreKeepsOnlyTheBetterValue()
        {
            using var world = new World();
            // A key with no registered checker keeps the greater value: after 10, 7 is refused and
            // 12 accepted.
            var best = new AutoOverwriteValueStore(new KeyValueStoreRepository(Storage(world)).Get("best"));
            // FloatLess makes the lower value win for "time": 30 is kept, 31 refused, 25 accepted.
            best.RegisterChecker("time", OverwriteCheckers.FloatLess);

            Assert.True(best.Set("score", 10));
            Assert.False(best.Set("score", 7));
            Assert.True(best.Set("score", 12));
            Assert.True(best.Set("time", 30f));
            Assert.False(best.Set("time", 31f));
            Assert.True(best.Set("time", 25f));

            var reloaded = new AutoOverwriteValueStore(new KeyValueStoreRepository(Storage(world)).Get("best"));
            // The best values persist across a reload: 12 and 25.
            Assert.Equal(12, reloaded.Get<int>("score"));
            Assert.Equal(25f, reloaded.Get<float>("time"));
        }

        [System.Serializable]
        public class Settings : StorageableObject
        {
            public int volume;
        }

        /// <summary>
        /// Same single field as Settings under a different type, so the test below can tell if two
        /// kinds share a file.
        /// </summary>
        [System.Serializable]
        public class Progress : StorageableObject
        {
            public int volume;
        }

        [Fact]
        public void EachKindOfStorageableObjectKeepsItsOwnFile()
        {
            using var world = new World();
            new Settings { volume = 3 }.Save();
            new Progress { volume = 9 }.Save();

            var settings = new Settings();
            // Settings reads 3, not 9, so saving a Progress didn't touch the Settings file.
            settings.Load();
            Assert.Equal(3, settings.volume);
        }

        [Fact]
        public void EncryptedPlayerPrefsHideValuesAndFallBackToDefaults()
        {
            using var world = new World();
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt("CurrentLevel", 41);
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool("IsShowGarage", true);

            // The raw stored string doesn't contain the digits of the value.
            Assert.DoesNotContain("41", UnityEngine.PlayerPrefs.GetString("CurrentLevel"));
            Assert.Equal(41, HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt("CurrentLevel", 0));
            Assert.True(HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool("IsShowGarage", false));
            Assert.Equal(5, HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt("Missing", 5));

            // Replacing the raw value with text that doesn't decrypt makes the load fall back to
            // the default.
            UnityEngine.PlayerPrefs.SetString("CurrentLevel", "tampered");
            Assert.Equal(0, HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt("CurrentLevel", 0));
            HyperCasual.IOUtility.PlayerPrefs.DeleteEncryptedKey("IsShowGarage");
            // A deleted key also falls back to the default.
            Assert.False(HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool("IsShowGarage", false));
        }

        [Fact]
        public void CoinsAreEarnedAndSpentButNeverBelowZero()
        {
            using var world = new World();
            // The coin balance is read through a new ScriptableObject instance.
            var user = ScriptableObject.CreateInstance<UserDataManager>();
            var coin = user.GetVirtualCoin("VirtualCoin");
            user.EarnVirtualCoin(coin, 150);

            // 150 − 100 leaves 50; spending 60 more is refused rather than going below zero, and
            // the balance stays 50.
            Assert.True(user.SpendVirtualCoin(coin, 100));
            Assert.False(user.SpendVirtualCoin(coin, 60));
            Assert.Equal(50, coin.Current);
            // A second manager instance also sees 50, so the balance is stored and not held only
            // in the first instance.
            Assert.Equal(50, ScriptableObject.CreateInstance<UserDataManager>().GetVirtualCoin("VirtualCoin").Current);
        }
    }
}
