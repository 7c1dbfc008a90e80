namespace HyperCasual.Store.Purchase.Adapters
{
    /// <summary>
    /// Use in case of disable purchasing of store.
    /// </summary>
    public class DummyPurchaseAdapter : IPurchaseAdapter
    {
        // `IPurchaseAdapter` doesn't have any methods now...
    }
}
