namespace HyperCasual.User
{
    public static class InGameItemTypes
    {
        /// <summary>
        /// Item kinds are compared as these exact lowercase strings, so changing the text changes
        /// which items match.
        /// </summary>
        public const string Skin = "skin";
        public const string VirtualCoin = "virtualcoin";
    }
}
