/*
 * Connects the garage UI's buttons to the skin list, coin balance and ads: random unlock spends
 * coins only when affordable and a skin is available, and a rewarded video grants 100 coins.
 */
using HyperCasual.Ads;
using Dralavel;
using UnityEngine;

public class GaragePanel : MonoBehaviour
{
    [SerializeField]
    private CurrentCoinText currentCoinText;
    [SerializeField]
    private SkinList skinList;
    [SerializeField]
    private UnlockRandomButton unlockRandomButton;
    [SerializeField]
    private GetCoinEffect coinEffect;

    public void Prepare(SkinInfo info)
    {
        skinList.Prepare(info);
    }

    public void Show()
    {
        currentCoinText.Activate();
        unlockRandomButton.Activate();
    }

    public void Hide()
    {
        currentCoinText.Deactivate();
        unlockRandomButton.Deactivate();
    }

    public void OnTapRandomUnlock()
    {
        // Both checks come before SpendMoney, so no coins are taken when nothing can be unlocked.
        if (!MoneyManager.Instance.IsEnoughMoney(unlockRandomButton.CurrentPrice)) return;

        if (!skinList.CanRandomUnlock()) return ;
        MoneyManager.Instance.SpendMoney(unlockRandomButton.CurrentPrice);
        skinList.StartRandomUnlock();
        unlockRandomButton.Stop();
    }

    public void OnTapMovie()
    {
        Debug.Log("视频广告在这里调用");
        AdManager.Instance.ShowRewardBasedVideoWithKey(DralavelAdManager.Instance.GetAddCoinKey, (reward) =>
        {
            coinEffect.PlayEffect();
            MoneyManager.Instance.Earn(100);
            // The button is refreshed after the balance changes; a failed ad grants nothing, as
            // the error callback is empty.
            unlockRandomButton.UpdateState();
        }, (err) => {});
    }

    public int GetTotalUnlockedAmount()
    {
        return skinList.GetTotalUnlockedAmount();
    }

    public int GetTotalItemAmount()
    {
        return skinList.GetTotalItemAmount();
    }
}
