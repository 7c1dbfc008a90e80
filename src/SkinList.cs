using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dralavel;

/// <summary>
/// The garage's car list: a CarItem per car of the skin table, laid out in pages, with the colour
/// buttons and the show room. Picking an unlocked car or colour makes it the player's car.
/// </summary>
public class SkinList : MonoBehaviour {
    [SerializeField]
    private GroupType groupType = GroupType.Skin;
    [SerializeField]
    private ScrollSnap scrollSnap;
    /// <summary>
    /// Spawns the CarItems under the scroll content.
    /// </summary>
    [SerializeField]
    private Spawner itemSpawner;
    [SerializeField]
    private int itemCountPerPage = 4;
    [SerializeField]
    private int columnCount = 2;
    [SerializeField]
    private Vector2 itemInterval = new Vector2(300f, 300f);
    [SerializeField]
    private TabDot tabDot;
    [SerializeField]
    private ColorButtonSpawner colorButtonSpawner;
    [SerializeField]
    private ShowRoom showRoom;
    [SerializeField]
    private NewColorButton newColorButton;
    [SerializeField]
    private UnlockRandomButton unlockRandomButton;
    [SerializeField]
    private PlayerModel playerModel;

    private List<CarItem> itemList = new List<CarItem>();
    private CarItem selectedItem;

    private SkinDataManager DataManager => SingletonMonoBehaviour<SkinDataManager>.Instance;

    /// <summary>
    /// Lays out the cars page by page and selects the current one.
    /// </summary>
    public void Prepare(SkinInfo info) {
        colorButtonSpawner.Prepare(OnChangeColor);

        var table = DataManager.GetSkinTable(groupType);
        var pageCount = Mathf.Max(1, Mathf.CeilToInt((float)table.SkinCount / itemCountPerPage));
        var pageWidth = ((RectTransform)scrollSnap.transform).rect.width;
        var rowCount = Mathf.CeilToInt((float)itemCountPerPage / columnCount);
        scrollSnap.content.sizeDelta = new Vector2(pageWidth * pageCount, scrollSnap.content.sizeDelta.y);

        for (int i = 0; i < table.SkinCount; i++) {
            var item = itemSpawner.Spawn().GetComponent<CarItem>();

            // Pages sit side by side; the items fill each page row by row from its centre.
            var page = i / itemCountPerPage;
            var column = i % itemCountPerPage % columnCount;
            var row = i % itemCountPerPage / columnCount;
            item.transform.localScale = Vector3.one;
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                pageWidth * (page + 0.5f) + (column - (columnCount - 1) * 0.5f) * itemInterval.x,
                ((rowCount - 1) * 0.5f - row) * itemInterval.y);

            item.Prepare(table.skinList[i], groupType, OnSelect);
            itemList.Add(item);
        }

        scrollSnap.InitPages(pageCount, 1);
        scrollSnap.OnFinishSnap += tabDot.UpdateState;
        tabDot.Prepare(pageCount);
        tabDot.UpdateState(0);

        var currentItem = itemList.FirstOrDefault(n => n.MySkinInfo.id == info.id);
        if (currentItem != null) Select(currentItem);
    }

    private void Select(CarItem item) {
        if (selectedItem != null && selectedItem != item) selectedItem.OnCancel();

        selectedItem = item;
        item.OnSelect();

        colorButtonSpawner.OnSelect(item.MySkinInfo, item.MySkinSaveData);
        newColorButton.UpdateState(item.MySkinSaveData);
    }

    /// <summary>
    /// A tap on an unlocked car: it becomes the player's car in its first colour.
    /// </summary>
    private void OnSelect(CarItem item) {
        Select(item);
        DataManager.ChangeCurrentSkin(groupType, item.MySkinInfo.id, 0);
        showRoom.UpdateModel(item.MySkinInfo);
        playerModel.ChangeModel();
    }

    private void OnChangeColor(int colorId) {
        DataManager.ChangeCurrentSkin(groupType, selectedItem.MySkinInfo.id, colorId);
        showRoom.ChangeColor(colorId);
        playerModel.ChangeModel();
    }

    public bool CanRandomUnlock() {
        return itemList.Any(n => !n.IsUnlocked);
    }

    /// <summary>
    /// Unlocks a locked car at random, shows it and makes it the player's car. The price is paid
    /// by the caller, so the button's price rises here.
    /// </summary>
    public void StartRandomUnlock() {
        var lockedList = itemList.Where(n => !n.IsUnlocked).ToList();
        var item = lockedList[Random.Range(0, lockedList.Count)];
        item.Unlock();

        Select(item);
        DataManager.ChangeCurrentSkin(groupType, item.MySkinInfo.id, 0);
        showRoom.ShowNewSkin(item.MySkinInfo);
        playerModel.ChangeModel();

        unlockRandomButton.OnPaid();
    }

    public int GetTotalUnlockedAmount() {
        return itemList.Count(n => n.IsUnlocked);
    }

    public int GetTotalItemAmount() {
        return itemList.Count;
    }

    /// <summary>
    /// After the rewarded video: reloads into the garage, where UnlockNewColorByAds runs.
    /// </summary>
    public void ShowNewColor() {
        ((ThisGameManager)GameManager.Instance).TransGarageNow(true);
    }

    /// <summary>
    /// Unlocks the current car's next colour and makes it the player's colour.
    /// </summary>
    public void UnlockNewColorByAds() {
        var colorId = selectedItem.UnlockNewColor();
        if (colorId < 0) return;

        DataManager.ChangeCurrentSkin(groupType, selectedItem.MySkinInfo.id, colorId);
        colorButtonSpawner.OnUnlockNewColor(selectedItem.MySkinInfo, selectedItem.MySkinSaveData, colorId);
        newColorButton.UpdateState(selectedItem.MySkinSaveData);
        showRoom.ChangeNewColor(colorId, n => { });
        playerModel.ChangeModel();
    }
}
