namespace HyperCasual.Ads
{
    /// <summary>
    /// Where a banner is loaded. The Oppo banner places itself, so no position is used yet.
    /// </summary>
    public enum AdPosition
    {
    }
}
