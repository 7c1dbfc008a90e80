namespace Dralavel
{
    /// <summary>
    /// How a notice is handed out; no kind is read by code.
    /// </summary>
    public enum DistributionType
    {
    }
}
