/*
 * Runs the continue screen shown after a failure. On Activate, the revive gauge and countdown
 * start only if revive is allowed and a rewarded video is loaded. Otherwise the gauge is hidden.
 * ContinueSystem reports countdown, timeout, continue and cancel through callbacks registered in
 * Awake. Continuing plays the rewarded video and resumes the game. Timing out or cancelling may
 * first show an interstitial, then always retries the stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


using HyperCasual.Ads;

namespace Dralavel {
  [RequireComponent(typeof(ContinueSystem))]
  public class ContinuePanel : Panel {
    [SerializeField, Range(5, 10)] int continueTimeLimit = 5;

    [SerializeField] ImageParts titleTransfer;

    ContinueSystem continueSystem;

    ReviveGauge reviveGauge;

    int prevCount;

    public bool CanRevive { get; set; }

    public string FailureType { get; set; } = string.Empty;

    protected override void Awake() {
      base.Awake();
      continueSystem = GetComponent<ContinueSystem>();
      // Callbacks must be registered here, before Activate starts the countdown, or its events
      // would reach no handler.
      continueSystem.ResistAction(
        OnCountDown,
        OnTimeOut,
        OnContinue,
        OnCancel
      );
      reviveGauge = GetComponentInChildren<ReviveGauge>(true);
      CanRevive = true;
      FailureType = string.Empty;
    }

    public override void Activate() {
      Debug.Log("ContinuePanel: CanRevive=" + CanRevive.ToString() + ", video loaded=" + AdManager.Instance.IsRewardBasedVideoLoaded().ToString());
      base.Activate();

      if (!CanRevive || !AdManager.Instance.IsRewardBasedVideoLoaded()) {
        reviveGauge.Deactivate();
      } else {
        reviveGauge.InitFillAmount();
        continueSystem.StartCountDown(continueTimeLimit);
        prevCount = continueTimeLimit;

        titleTransfer.Deactivate();
      }
    }

    void OnCountDown(float counter) {
      reviveGauge.UpdateFillAmount(continueTimeLimit, counter);
      // The gauge updates on every tick, but the title check runs only when the rounded-up count
      // changes. For example, a counter moving from 9.2 to 8.9 changes CeilToInt from 10 to 9,
      // which shows the title.
      if (Mathf.CeilToInt(counter) != prevCount) {
        prevCount = Mathf.CeilToInt(counter);
        if (prevCount == 9) {
          titleTransfer.Activate();
        }
      }
    }

    void OnTimeOut() {
      reviveGauge.Deactivate();
      OnCancel();
    }

    void OnCancel() {
      // A failure type set earlier is kept. Only an empty one is filled from the crash key.
      if (FailureType == string.Empty)
        FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetCrashKey;
      // Below 15% stage progress the interstitial is skipped. Above it, both the success and error
      // callbacks lead to Retry.
      if (((ThisStageManager)StageManager.Instance).ProgressRate < 0.15f) {
        AfterAds();
      } else {
        AdManager.Instance.ShowInterstitialWithKey(
          FailureType,
          () => {
            AfterAds();
          }, (err) => {
            AfterAds();
          });
      }
    }

    void OnContinue() {
      ShowAds();
    }

    private void AfterAds() {
      GameManager.Instance.Retry();
    }

    void ShowAds() {
      Debug.Log("ContinuePanels:ShowAds");
      // If the reward video fails, the title is shown again instead of continuing or retrying.
      AdManager.Instance.ShowRewardBasedVideo(
        (success) => { GameManager.Instance.Continue(); },
        (err) => { titleTransfer.Activate(); }
      );
    }
  }
}
