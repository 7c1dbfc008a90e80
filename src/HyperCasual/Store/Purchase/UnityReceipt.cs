namespace HyperCasual.Store.Purchase
{
    /// <remarks>
    /// Additional parameters of UnityPurchasing.GetProductDefinition(productId).receipt.
    /// </remarks>
    public class UnityReceipt
    {
        /// <summary>
        /// The fields are filled from the receipt JSON, which has the keys "Store", "TransactionID"
        /// and "Payload".
        /// </summary>
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
