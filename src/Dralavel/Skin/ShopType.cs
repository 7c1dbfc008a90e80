namespace Dralavel.Skin
{    
    /// <summary>
    /// This enum is serialized as integers, so keep the existing numbers fixed.
    /// </summary>
    [System.Serializable]
    public enum ShopType
    {
        Skin = 0,
        Skin2 = 1,
    }
}
