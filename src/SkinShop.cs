using UnityEngine;

public class SkinShop : Dralavel.Skin.Shop
{
    [SerializeField]
    private PlayerModel playerModel;

    /// <summary>
    /// Using the shop item only asks the assigned player model to change its model.
    /// </summary>
    public override void UseItem()
    {
        playerModel.ChangeModel();
    }
}
