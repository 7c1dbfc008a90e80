namespace HyperCasual.Store.Purchase
{
    public interface IPurchaseButton
    {
        void UpdateButton();
        /// <summary>
        /// UpdateButton refreshes the button, while this toggles whether it can be pressed.
        /// </summary>
        void EnableButton(bool enable);
    }
}
