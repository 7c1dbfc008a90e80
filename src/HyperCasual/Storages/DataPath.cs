namespace HyperCasual.Storages
{
    /// <summary>
    /// Implementations expose a storage location through Path.
    /// </summary>
    public interface DataPath
    {
        string Path { get; }
    }
}
