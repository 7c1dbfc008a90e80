namespace Dralavel.Skin
{
    public enum SkinItemType
    {
        /// <summary>
        /// Coin is 0 and is the default for an unset field.
        /// </summary>
        Coin, Achievement
    }
}
