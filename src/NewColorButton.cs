/*
 * Shows a button that offers a reward video for a new skin color while any skin is still locked
 * and a reward video is loaded. While it is active, an appeal coroutine slides it in and then
 * pulses its scale with a glint every 3 seconds until it is deactivated.
 */
using System.Collections;
using HyperCasual.Ads;
using UnityEngine;
using Dralavel;

public class NewColorButton : ButtonParts
{
    [SerializeField] private SkinList skinList = default;
    private Vector2 basePos = default;
    [SerializeField] private KagayakiEffect kagayakiEffect = default;
    private Coroutine appealCor;

    protected override void Awake()
    {
        base.Awake();
        // Saved in Awake so the slide-in always ends at the authored position.
        basePos = rectTrans.anchoredPosition;
    }

    public void UpdateState(SkinDataManager.SkinSaveData saveData)
    {
        var unlockList = saveData.unlockList;
        // The first locked entry activates the button; an empty or fully unlocked list deactivates
        // it.
        for (int i = 0; unlockList.Count > i; i++)
        {
            if (unlockList[i]) continue;
            Activate();
            return;
        }
        Deactivate();
    }

    protected override bool CanActivate() => AdManager.Instance.IsRewardBasedVideoLoaded();
    protected override void OnActivate()
    {
        base.OnActivate();
        if (appealCor != null) StopCoroutine(appealCor);
        appealCor = StartCoroutine(Appeal());
    }
    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (appealCor != null) StopCoroutine(appealCor);
    }

    private IEnumerator Appeal()
    {
        var target1 = basePos;
        // The slide starts at x -50 and keeps the original y.
        target1.x = -50f;
        MovePosition(target1, basePos, 0.5f);
        yield return new WaitForSeconds(1.5f);
        while (IsActive)
        {
            ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(200, 100), 1, 1.2f);
            yield return new WaitForSeconds(3);
        }
    }

    protected override void OnClick()
    {
        AdManager.Instance.ShowRewardBasedVideoWithKey(DralavelAdManager.Instance.GetNewColorKey, n =>
        {
            skinList.ShowNewColor();
                // After the reward, the button stays only if another video is already loaded.
                if (CanActivate() == false) Deactivate();
        }, error => { });
    }
}
