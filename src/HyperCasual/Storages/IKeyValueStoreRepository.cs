namespace HyperCasual.Storages
{
    public interface IKeyValueStoreRepository
    {
        /// <summary>
        /// Looks up the store registered under key.
        /// </summary>
        KeyValueStore Get(string key);
    }
}
