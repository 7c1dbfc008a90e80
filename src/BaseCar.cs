/*
 * Obstacle car with child lights that are shown on activation and hidden when it is launched or
 * hits a barrier. Each launch adds one to an encrypted stored counter. A horn plays when its
 * trigger meets a near-miss area. On Start, it may swap the model texture for a random color
 * variation from the current enemy table.
 */
using UnityEngine;
using Dralavel;

public class BaseCar : Obstacle
{
    [SerializeField]
    AudioClip hornSound;

    ObstacleLight[] lights;

    [SerializeField]
    Vector3 initScale;

    bool isTowCoin;
    const string AchievementKey = "BlowUpCarCount";

    protected override void Awake()
    {
        base.Awake();
        lights = GetComponentsInChildren<ObstacleLight>();
    }

    void Start()
    {
        SetUp();
    }


    protected override void OnActivate()
    {
        base.OnActivate();
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].Show();
        }
    }

    public override void Lanch()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].Hide();
        }
        // The counter starts from 0 when nothing is saved, and it is updated before the base
        // launch logic runs.
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(AchievementKey, HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(AchievementKey, 0) + 1);
        base.Lanch();
    }


    protected virtual void OnTriggerEnter(Collider col)
    {
        // Any collider not tagged NearMissArea is ignored.
        if (!col.gameObject.CompareTag("NearMissArea"))
        {
            return;
        }
        var manager = SingletonMonoBehaviour<SoundManager>.Instance;
        manager.Play(SoundType.SE, hornSound, SoundManager.Space.TwoD, 0, 0.5f);
    }

    public override void OnCrashBarrier(Vector3 centerPos)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].Hide();
        }
        base.OnCrashBarrier(centerPos);
    }

    protected void UpdateModel(GameObject prefab)
    {
        var model = Instantiate(prefab);
        model.name = "Model";
        model.tag = "Obstacle";
        model.layer = LayerMask.NameToLayer("Obstacle");
        model.transform.SetParent(transform);
        model.transform.localScale = initScale;
        var boxColl = model.AddComponent<BoxCollider>();
        var col = boxColl.size;
        // The collider is narrowed by 0.01 on x, so a size of 1 becomes 0.99.
        col.x -= 0.01f;
        boxColl.size = col;

        mapModel = model.AddComponent<MapModel>();
    }

    void SetUp()
    {
        // The stage manager is cast to ThisStageManager. The texture changes only when enemy info
        // exists for this spawner type and has color variation.
        var enemyInfo = ((ThisStageManager)SingletonMonoBehaviour<StageManager>.Instance).CurrentEnemyTable.GetEnemyInfo(MySpawnerType);
        if (enemyInfo == null)
        {
            return;
        }
        if (enemyInfo.HasColorVariation == false)
        {
            return;
        }
        mapModel.UpdateMaterialTexture(enemyInfo.GetRandomTexture());
    }
}
