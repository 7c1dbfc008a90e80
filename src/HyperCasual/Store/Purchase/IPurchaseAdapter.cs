namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// Marks what purchases are handed on to: a store back end, or the manager itself.
    /// </summary>
    public interface IPurchaseAdapter
    {
    }
}
