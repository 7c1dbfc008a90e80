namespace Dralavel
{
    /// <summary>
    /// Which panel a Panel is; PanelSwitcher keys its panels by it.
    /// </summary>
    public enum PanelType
    {
        Title,
        Game,
        Continue,
        LevelClear,
        Shop,
        NewSkinNotify
    }
}
