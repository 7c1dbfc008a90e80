/*
 * Drives one selectable car button. Prepare builds a save key, checks its unlock state, shows a
 * small model of the first skin and sets the lock or unlock sign. A click plays a shrink animation
 * and then reports the item to the selection callback, but only when it is unlocked. OnSelect
 * loads the skin's save data, which UnlockNewColor needs to scan for colours.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dralavel;

public class CarItem : ButtonParts
{
    [SerializeField] private Sprite selectedSign;
    [SerializeField] private Sprite unlockedSign;
    [SerializeField] private Sprite lockedSign;
    [SerializeField] private Transform modelTrans;

    private Transform targetSkinTrans;
    private string myKey;
    private Action<CarItem> onSelectAction;

    public GroupType MyGroupType { get; private set; }
    public SkinInfo MySkinInfo { get; private set; }
    public SkinDataManager.SkinSaveData MySkinSaveData { get; private set; }
    public bool IsUnlocked { get; private set; }

    public void Prepare(SkinInfo skinInfo, GroupType type, Action<CarItem> onSelect)
    {
        MySkinInfo = skinInfo;
        MyGroupType = type;
        // The group type's integer and the skin name form the key; for example, group value 2 and
        // name "Taxi" give "2_Taxi".
        myKey = (int)type + "_" + MySkinInfo.name;
        IsUnlocked = SkinDataManager.Instance.IsUnlocked(myKey, MySkinInfo.name);

        ChangeScale(Vector3.one);
        Rotate(Vector3.zero);

        // Resets the z offset so a reused item sits flat in the UI plane.
        var vector = GetComponent<RectTransform>().anchoredPosition3D;
        vector.z = 0f;
        GetComponent<RectTransform>().anchoredPosition3D = vector;

        ShowSkin();
        UpdateState();

        if (onSelectAction.IsNullOrEmpty())
        {
            onSelectAction = onSelect;
        }
    }

    private void ShowSkin()
    {
        // Removes any earlier model so re-preparing a reused item leaves only one.
        if (targetSkinTrans != null)
        {
            Destroy(targetSkinTrans.gameObject);
        }

        Vector3 rot = new Vector3(16f, 140f, -16f);

        targetSkinTrans = Instantiate(MySkinInfo.skins[0]).transform;
        targetSkinTrans.SetParent(modelTrans);
        targetSkinTrans.localPosition = Vector3.zero;
        targetSkinTrans.localScale = Vector3.one * 80f;
        targetSkinTrans.localRotation = Quaternion.Euler(rot);

        targetSkinTrans.GetComponent<CarSkin>().BecomeReplica();
    }

    private void UpdateState()
    {
        if (!IsUnlocked)
        {
            // Locked skins show their model as a shadow.
            targetSkinTrans.GetComponent<CarSkin>().BecomeShadow();
            ChangeImage(lockedSign);
        }
        else
        {
            ChangeImage(unlockedSign);
        }
    }

    protected override void PlayAnimation()
    {
        // OnClick runs only after the 0.125 s scale animation finishes.
        buttonImage.ChangeScale(Vector3.one, Vector3.one * 0.95f, 0.125f, () => OnClick());
    }

    protected override void OnClick()
    {
        if (IsUnlocked)
        {
            onSelectAction(this);
        }
    }

    public void OnCancel()
    {
        if (IsUnlocked)
        {
            ChangeImage(unlockedSign);
        }
        else
        {
            ChangeImage(lockedSign);
        }
    }

    public void OnSelect()
    {
        ChangeImage(selectedSign);

        // Save data is loaded on the first selection only and then kept.
        if (MySkinSaveData == null)
        {
            MySkinSaveData = SkinDataManager.Instance.LoadSkinSaveData(MyGroupType, MySkinInfo.id, myKey, MySkinInfo.name);
        }
    }

    public bool Unlock()
    {
        if (IsUnlocked)
        {
            return false;
        }

        // Returns false without changing state when the manager refuses the unlock.
        if (!SkinDataManager.Instance.Unlock(myKey, MySkinInfo.name))
        {
            return false;
        }

        IsUnlocked = true;
        // Selecting right away loads the save data, so UnlockNewColor can be called next.
        OnSelect();

        buttonImage.ChangeScale(Vector3.one, Vector3.one * 1.3f, 0.6f, null);
        targetSkinTrans.GetComponent<CarSkin>().BecomeNormal();

        return true;
    }

    public int UnlockNewColor()
    {
        int newIndex = 0;
        bool canUnlock = false;

        // Finds the first locked colour; for example, [true, false, false] gives index 1.
        // MySkinSaveData must be loaded first.
        for (int i = 0; i < MySkinSaveData.unlockList.Count; i++)
        {
            if (!MySkinSaveData.unlockList[i])
            {
                canUnlock = true;
                newIndex = i;
                break;
            }
        }

        if (!canUnlock)
        {
            // -1 means every colour is already unlocked.
            return -1;
        }

        var newSaveData = SkinDataManager.Instance.UnlockNewColor(MyGroupType, MySkinInfo.id, MySkinInfo.name, newIndex);

        if (newSaveData == null)
        {
            // -2 means the manager returned no save data, and the cached data stays unchanged.
            return -2;
        }

        MySkinSaveData = newSaveData;

        return newIndex;
    }
}
