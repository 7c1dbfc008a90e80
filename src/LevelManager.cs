/*
 * Keeps the player's level as an encrypted int in PlayerPrefs. Awake loads it, defaulting to 0,
 * and Increase adds one and saves. UpdateProgress forwards a rate to the level gauge. The stored
 * level is zero-based, so ShownCurrentLevel and NextLevel both add one.
 */
using IOUtility = HyperCasual.IOUtility;
using Dralavel;
using UnityEngine;

public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
    private const string Key = "CurrentLevel";
    private const int maxLevel = 9998;
    public int CurrentLevel { get; private set; }
    public int NextLevel{get{return CurrentLevel+1;}}

    [SerializeField]
    private LevelGauge levelGauge;

    public int ShownCurrentLevel{get{ return CurrentLevel+1;}}
    /// <summary>
    /// This is the shown level capped at 999. For example, a stored 1500 shows as 1501 and adds
    /// 999.
    /// </summary>
    public int CurrentAddScore{get{return Mathf.Min(ShownCurrentLevel,999);}}

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.Manager);
        if (levelGauge == null) { levelGauge = GameObject.Find("MainCanvas").GetComponentInChildren<LevelGauge>(); }
        Init();
    }

    public void UpdateProgress(float progressRate)
    {
        levelGauge.UpdateProgressBar(progressRate, 0.25f);
    }

    private void Init()
    {
        CurrentLevel = IOUtility.PlayerPrefs.LoadEncryptedInt(Key, 0);
    }

    public void Increase()
    {
        // The stored level stops at 9998, which shows as 9999.
        if(maxLevel <= CurrentLevel){ return; }
        CurrentLevel++;
        ResistLevel();
    }

    private void ResistLevel()
    {
        IOUtility.PlayerPrefs.SaveEncryptedInt(Key, CurrentLevel);
    }

    public void ChangeLevel(int num)
    {
        // Writes num directly without changing CurrentLevel, then calls GameManager.Retry. Only
        // Init reads the stored value back.
        IOUtility.PlayerPrefs.SaveEncryptedInt(Key, num);
        SingletonMonoBehaviour<GameManager>.Instance.Retry();
    }
}
