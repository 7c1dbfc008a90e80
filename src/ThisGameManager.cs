/*
 * Runs one play session from scene start to level change. Start shows and hides the loading
 * window, prepares the player and calls PrepareGame, then opens the garage if that was requested
 * before the last scene reload. StartGame, GameOver, Continue and LevelClear each switch panels
 * and report the current level to StageScoreManager. TransGarageNow and Retry save state and
 * reload the scene, while TransNextLevel either reloads or rebuilds the stage in place depending
 * on isSeamless. continuedCount is shared by Continue, LevelClear and TransNextLevel.
 */
using UnityEngine;
using System.Collections;
using Dralavel;
using HyperCasual;
using HyperCasual.StageSystem;

// ゲーム全体を管理する常駐クラス
public class ThisGameManager : GameManager {
    [SerializeField]
    private PlayerProvider playerProvider;
    public PlayerProvider Player => playerProvider;
    [SerializeField]
    private Terrain terrain;
    [SerializeField]
    private bool isSeamless;
    [SerializeField]
    private GameObject loadingWindow;

    [SerializeField]
    private SkinList skinList;
    /// <summary>
    /// Encrypted flag written by TransGarageNow and read once by EnableToStartGame after the scene
    /// reloads.
    /// </summary>
    private const string showGarageKey = "IsShowGarage";


    protected override void Awake() {
        base.Awake();
        Init();
    }

    private void Init() {
        SingletonMonoBehaviour<ScoreManager>.Instance.Init();
    }

    private void Start() {
        Fetch();
    }

    // 準備する
    private void Fetch() {
        loadingWindow.SetActive(true);
        // Replaces whatever value was set in the Inspector with false.
        isSeamless = false;

        EnableToStartGame();
    }

    private void EnableToStartGame() {
        loadingWindow.SetActive(false);

        playerProvider.Prepare();
        playerProvider.Init();       
        PrepareGame();

        // ガレージを表示する予定ならば、ガレージを表示する
        if(HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool(showGarageKey, false)) {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.SwitchEvent(PanelType.Shop);

            // Clearing the flag right after switching makes the shop open only on the first load
            // after TransGarageNow.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool(showGarageKey, false);

            // 新しい色をアンロックしたことも含めて存在するのならば、新しい色もアンロックする
            if (HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool("IsShowGarage_color", false)) {
                // Checked only inside the garage branch; TransGarageNow always sets the garage
                // flag along with this one.
                skinList.UnlockNewColorByAds();

                HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool("IsShowGarage_color", false);
            }
        }
    }

    // ゲーム開始準備
    public override void PrepareGame() {
        SingletonMonoBehaviour<MoneyManager>.Instance.ResetEarnMoney();

        panelSwitcher.SwitchEvent(PanelType.Title);
        panelSwitcher.ShowEvent(PanelType.Game);
        SingletonMonoBehaviour<StageManager>.Instance.CreateStage();

        SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(Color.black, 0.2f);
    }

    // ゲーム開始
    public override void StartGame() {
        panelSwitcher.HideEvent(PanelType.Title);
        playerProvider.Activate();

        int level = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
        StageScoreManager.Default.StartStage(level);
    }

    // ゲームオーバー
    public override void GameOver() {
        int level = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
        StageScoreManager.Default.Fail(level);

        StartCoroutine(PlayFinishing());
    }

    // ゲーム再開
    public override void Continue() {
        // Counts continues for the current level; LevelClear passes it to Success and
        // TransNextLevel resets it to 0.
        continuedCount++;
        panelSwitcher.HideEvent(PanelType.Continue);
        playerProvider.Reactivate();
        ((TargetTrackingCamera)SingletonMonoBehaviour<CameraProvider>.Instance.Tracker).Reactivate();
    }

    // ゲームクリア
    public override void LevelClear() {
        OnGoal.Invoke();
        StageScoreManager.Default.Success(SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel,
            SingletonMonoBehaviour<ScoreManager>.Instance.CurrentScore,
            continuedCount);
        panelSwitcher.ShowEvent(PanelType.LevelClear);
    }

    public override void Retry() {
        SingletonMonoBehaviour<MoneyManager>.Instance.SaveEarnMoney();
        SingletonMonoBehaviour<ScoreManager>.Instance.ResetCurrentScore();

        LoadScene();
    }

    public void TransNextLevel() {
        // シームレスではないのならば、
        if(!isSeamless) {
            LoadScene();
            return;
        }

        SingletonMonoBehaviour<CameraProvider>.Instance.UpdateIsTracking(true);
        terrain.Init();
        SingletonMonoBehaviour<EnvironmentManager>.Instance.Refresh();
        SingletonMonoBehaviour<StageManager>.Instance.CreateStage();
        panelSwitcher.HideEvent(PanelType.LevelClear);
        panelSwitcher.HideEvent(PanelType.Game);

        StartCoroutine(WaitMakingNextLevel());
        // Places the player at the world position of its current floor once the new stage has been
        // created above.
        playerProvider.transform.position = playerProvider.CurrentFloor.MyWorldPos;
        continuedCount = 0;
    }

    // ガレージを表示したうえで、ロード表示する
    public void TransGarageNow(bool isUnlockNewColor = false) {
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool(showGarageKey, true);

        // 新しい色をアンロックしたことも含めて存在するのならば、
        if(isUnlockNewColor) {
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool("IsShowGarage_color", true);
        }

        LoadScene();
    }

    private IEnumerator WaitMakingNextLevel() {
        yield return null;

        TargetTracker tracker = SingletonMonoBehaviour<CameraProvider>.Instance.Tracker;

        tracker.UpdateSpeed(3);
        // At the slow speed 3, waits frame by frame until the camera tracker is within 25 units
        // before showing the title and game panels; the speed goes back to 8 one second later.
        while (25f < tracker.CurrentDistance()) {
            yield return null;
        }
        panelSwitcher.SwitchEvent(PanelType.Title);
        panelSwitcher.ShowEvent(PanelType.Game);

        yield return new WaitForSeconds(1f);
        tracker.UpdateSpeed(8);
    }

    private IEnumerator PlayFinishing() {
        // Half-second pause after a failure before the Continue panel appears.
        yield return new WaitForSeconds(0.5f);
        panelSwitcher.ShowEvent(PanelType.Continue);

        yield return null;
    }


    [ContextMenu("DeletePlayerPrefsData")]
    public void DeletePlayerPrefsData() {
        // Runs from the component's context menu in the Inspector and removes every PlayerPrefs
        // key.
        UnityEngine.PlayerPrefs.DeleteAll();
    }
}
