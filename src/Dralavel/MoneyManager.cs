/*
 * Keeps a coin balance in two forms: the stored balance in a UserDataManager coin record, and a
 * displayed amount that also counts earnings not yet stored. EarnOnView raises only the displayed
 * amount and a pending total, and SaveEarnMoney later writes that total to storage. Earn and
 * SpendMoney write to storage at once and then resync the displayed amount from it. Listeners of
 * onUpdateAmountAction receive the displayed amount.
 */
namespace Dralavel
{
    using System;
    using UnityEngine;
    using HyperCasual.User;

    public class MoneyManager : SingletonMonoBehaviour<MoneyManager>
    {
        #region Money

        private UserDataManager.VirtualCoin currentCoin;
        private UserDataManager userDataManager;
        private const string Key = "VirtualCoin";

        public long CurrentAmount => viewedCurrentAmount;
        private long viewedCurrentAmount;

        /// <summary>
        /// True only above 999999, so earning stops once the displayed amount reaches 1,000,000;
        /// the check runs before adding, so 999,999 plus 500 still lands at 1,000,499.
        /// </summary>
        private bool IsMaxMoney() => 999999 < viewedCurrentAmount;

        public event Action<long> onUpdateAmountAction;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            SetParent(GameStructure.Type.Manager);
            // Runs in Awake because every earn, spend and check method reads userDataManager and
            // currentCoin.
            Prepare();
        }

        private void Prepare()
        {
            userDataManager = HyperCasual.SettingsObject<UserDataManager>.Instance;
            currentCoin = userDataManager.GetVirtualCoin(Key);

            viewedCurrentAmount = currentCoin.Current;
            UpdateMoney();
        }

        private void UpdateMoney()
        {
            if (!onUpdateAmountAction.IsNullOrEmpty())
            {
                onUpdateAmountAction(CurrentAmount);
            }
        }

        public void EarnOnView(int value)
        {
            if (IsMaxMoney()) { return; }

            TotalEarnMoney += value;
            viewedCurrentAmount += value;
            UpdateMoney();
        }

        /// <summary>
        /// 獲得した通貨をセーブすべきオブジェクト
        /// </summary>
        public int TotalEarnMoney { get; private set; } = 0;

        /// <summary>
        /// 加算する通貨をリセットする。
        /// </summary>
        public void ResetEarnMoney()
        {
            TotalEarnMoney = 0;
        }

        /// <summary>
        /// 獲得した通貨をセーブする。
        /// </summary>
        public void SaveEarnMoney()
        {
            if (TotalEarnMoney == 0) { return; }
            userDataManager.EarnVirtualCoin(currentCoin, TotalEarnMoney);
            // Resync after the write; unlike EarnOnView and Earn, no update event is raised here.
            viewedCurrentAmount = currentCoin.Current;
            TotalEarnMoney = 0;
        }

        public void Earn(int value)
        {
            if (IsMaxMoney()) { return; }

            userDataManager.EarnVirtualCoin(currentCoin, value);
            viewedCurrentAmount = currentCoin.Current;
            UpdateMoney();
        }

        public bool IsEnoughMoney(int idealAmount)
        {
            // Counts the stored balance only, unlike IsEnoughMoneyOnView, which also counts
            // pending on-view earnings.
            return currentCoin.Current >= idealAmount;
        }

        public bool IsEnoughMoneyOnView(int idealAmount)
        {
            return viewedCurrentAmount >= idealAmount;
        }

        public bool SpendMoney(int amount)
        {
            if (amount == 0) { return true; }

            var spendSuccessful = userDataManager.SpendVirtualCoin(currentCoin, amount);
            // Resynced whether or not the spend succeeded, so pending on-view earnings drop out of
            // the displayed amount until SaveEarnMoney runs; listeners are told only on success.
            viewedCurrentAmount = currentCoin.Current;
            if (spendSuccessful)
            {
                UpdateMoney();
            }
            return spendSuccessful;
        }
    }
}
