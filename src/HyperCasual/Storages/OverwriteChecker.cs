namespace HyperCasual.Storages
{
    public interface OverwriteChecker<T>
    {
        /// <summary>
        /// The stored value is the first argument and the incoming value the second, so
        /// implementations must not swap them.
        /// </summary>
        bool NeedOverwrite(T onStorage, T passed);
    }
}
