namespace HyperCasual
{
    /// <summary>
    /// Marks a back end that a manager hands its work on to.
    /// </summary>
    public interface IAdapter
    {
    }
}
