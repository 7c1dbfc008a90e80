using System;
using Dralavel;
using HyperCasual.Ads;
using UnityEngine;

/// <summary>
/// The level-clear panel's next level: the level-clear interstitial first, then the run's coins and
/// score are kept and the next level loads, whether or not an ad played.
/// </summary>
public class LevelClearSystem : MonoBehaviour {
    public void DoNextLevel() {
        Action next = () => {
            MoneyManager.Instance.SaveEarnMoney();
            ScoreManager.Instance.SaveCurrentScore();
            LevelManager.Instance.Increase();
            ((ThisGameManager)GameManager.Instance).TransNextLevel();
        };
        AdManager.Instance.ShowInterstitialWithKey(DralavelAdManager.Instance.GetLevelClearKey, () => next(), error => next());
    }
}
