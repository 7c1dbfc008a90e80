using System;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.User
{
    /// <summary>
    /// The player's saved data: virtual coin balances, games played since install and since this
    /// open, continues, and the install time. Everything except the games of this open is kept in
    /// the encrypted PlayerPrefs.
    /// </summary>
    public class UserDataManager : SettingsObject<UserDataManager>
    {
        private const string InstallTimeKey = "UserData.InstallTime";
        private const string TotalGamesKey = "UserData.TotalGames";
        private const string ContinueCountKey = "UserData.ContinueCount";
        private const string VirtualCoinKeyPrefix = "UserData.VirtualCoin.";

        [NonSerialized] private int currentGames;
        [NonSerialized] private Dictionary<string, VirtualCoin> coins;

        /// <summary>
        /// A named balance of in-game currency.
        /// </summary>
        public class VirtualCoin
        {
            public string Key { get; }
            public long Current { get; internal set; }

            internal VirtualCoin(string key, long current)
            {
                Key = key;
                Current = current;
            }
        }

        public VirtualCoin GetVirtualCoin(string key)
        {
            if (coins == null)
            {
                coins = new Dictionary<string, VirtualCoin>();
            }
            if (!coins.TryGetValue(key, out var coin))
            {
                coin = new VirtualCoin(key, IOUtility.PlayerPrefs.LoadEncryptedInt(VirtualCoinKeyPrefix + key, 0));
                coins[key] = coin;
            }
            return coin;
        }

        public void EarnVirtualCoin(VirtualCoin coin, int amount)
        {
            coin.Current += amount;
            IOUtility.PlayerPrefs.SaveEncryptedInt(VirtualCoinKeyPrefix + coin.Key, (int)coin.Current);
        }

        /// <summary>
        /// Returns false and spends nothing when the balance is lower than the amount.
        /// </summary>
        public bool SpendVirtualCoin(VirtualCoin coin, int amount)
        {
            if (coin.Current < amount)
            {
                return false;
            }
            coin.Current -= amount;
            IOUtility.PlayerPrefs.SaveEncryptedInt(VirtualCoinKeyPrefix + coin.Key, (int)coin.Current);
            return true;
        }

        /// <summary>
        /// Counts played games, since install and since this open. Returns the total since install.
        /// </summary>
        public int IncrementGamePlayCount(int count)
        {
            currentGames += count;
            var total = GetTotalGames() + count;
            IOUtility.PlayerPrefs.SaveEncryptedInt(TotalGamesKey, total);
            return total;
        }

        public int IncrementContinueCount(int count)
        {
            var total = IOUtility.PlayerPrefs.LoadEncryptedInt(ContinueCountKey, 0) + count;
            IOUtility.PlayerPrefs.SaveEncryptedInt(ContinueCountKey, total);
            return total;
        }

        public int GetTotalGames()
        {
            return IOUtility.PlayerPrefs.LoadEncryptedInt(TotalGamesKey, 0);
        }

        public int GetCurrentGames()
        {
            return currentGames;
        }

        private void OnEnable()
        {
            GetInstallTime();
        }

        /// <summary>
        /// The first start of the game, recorded then in Unix seconds.
        /// </summary>
        private DateTimeOffset GetInstallTime()
        {
            var seconds = IOUtility.PlayerPrefs.LoadEncryptedInt(InstallTimeKey, 0);
            if (seconds == 0)
            {
                seconds = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                IOUtility.PlayerPrefs.SaveEncryptedInt(InstallTimeKey, seconds);
            }
            return DateTimeOffset.FromUnixTimeSeconds(seconds);
        }

        public TimeSpan GetTimeSpanFromInstall()
        {
            return DateTimeOffset.UtcNow - GetInstallTime();
        }
    }
}
