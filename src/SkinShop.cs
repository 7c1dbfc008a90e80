using System.Linq;
using Dralavel;
using UnityEngine;

public class SkinShop : Dralavel.Skin.Shop
{
    [SerializeField]
    private PlayerModel playerModel;

    /// <summary>
    /// Using the shop item records its skin as the current skin, then asks the assigned player model to change its model.
    /// </summary>
    public override void UseItem()
    {
        var skinDataManager = SingletonMonoBehaviour<SkinDataManager>.Instance;
        var table = skinDataManager.GetSkinTable(GroupType.Skin);
        var info = table.skinList.FirstOrDefault(n => n.skins.Contains(CurrentSelectItem.MyItem));
        if (info != null)
        {
            skinDataManager.ChangeCurrentSkin(table.groupType, info.id, info.skins.IndexOf(CurrentSelectItem.MyItem));
        }
        playerModel.ChangeModel();
    }
}
