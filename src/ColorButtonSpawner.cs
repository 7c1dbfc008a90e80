/*
 * Spawns one color button per skin color, graying out locked ones, and routes taps back to a
 * callback given in Prepare. OnSelect rebuilds the whole set for a skin. OnUnlockNewColor
 * re-prepares just the matching active button as usable. CurrentColorId tracks the last color
 * handed to the callback, or the unlocked one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Dralavel;

public class ColorButtonSpawner : Spawner
{
    private Action<int> onChangeColorAction;

    public int CurrentColorId { get; private set; }

    public void Prepare(Action<int> changeColorAction)
    {
        // Prepare must run before taps arrive, since OnChangeColor forwards only when this
        // callback is set.
        CurrentColorId = 0;
        this.onChangeColorAction = changeColorAction;
    }

    public void OnSelect(SkinInfo info, SkinDataManager.SkinSaveData skinSaveData)
    {
        // Existing buttons are deactivated first, so a skin with nothing unlocked ends with no
        // visible buttons after the early return below.
        HideButtons();

        CurrentColorId = 0;
        List<bool> unlockList = skinSaveData.unlockList;
        // Counts unlocked entries; with none, no buttons are spawned.
        if (unlockList.Count((n) => n) < 1) return;
        List<GameObject> skins = info.skins;

        for (int i = 0; i < unlockList.Count; i++)
        {
            Color themaColor = Color.gray;
            bool canUse = unlockList[i];
            if (canUse) 
                themaColor = skins[i].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color;
            else        
            {
                // Multiplying a Color scales alpha too, so alpha is reset to 1 after dimming
                // locked colors to 30%.
                themaColor = skins[i].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color * 0.3f;
                themaColor.a = 1f;
            }

            // Index i must stay valid for skins as well, so skins needs at least as many entries
            // as unlockList.
            var button = Spawn().GetComponent<ColorChangeButton>();
            button.Prepare(i, themaColor, canUse);
            button.Activate();

            // Handler is attached only while the button has none, so a reused button is not
            // subscribed a second time.
            if (button.onTapAction.IsNullOrEmpty())
                button.onTapAction += OnChangeColor;
        }
    }

    private void HideButtons()
    {
        if (spawnList.Count <= 0) return;
        var list = GetCurrentActiveObjList().Select(n => n.GetComponent<ColorChangeButton>()).ToList();
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Deactivate();
        }
    }

    private void OnChangeColor(int colorId)
    {
        if (!onChangeColorAction.IsNullOrEmpty())
        {
            onChangeColorAction.Invoke(colorId);
            // The id is recorded only when a callback received it.
            CurrentColorId = colorId;
        }
    }

    public void OnUnlockNewColor(SkinInfo info, SkinDataManager.SkinSaveData skinSaveData, int colorId)
    {
        // Nothing happens before any button has been spawned.
        if (spawnList.Count <= 0) return;

        var list = GetCurrentActiveObjList().Select(n => n.GetComponent<ColorChangeButton>()).ToList();
        Color themaColor = info.skins[colorId].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color;

        for (int i = 0; i < list.Count; i++)
        {
            // First active button with the unlocked id is re-prepared in place with its real color
            // and made tappable; other buttons are untouched.
            if (list[i].MyColorId == colorId)
            {
                CurrentColorId = colorId;
                // 使えるようになる
                list[i].Prepare(colorId, themaColor, true);
                list[i].Activate();
                return;
            }
        }
    }
}
