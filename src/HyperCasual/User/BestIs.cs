namespace HyperCasual.User
{
    public enum BestIs
    {
        /// <summary>
        /// Highest is 0, so an unset field means a higher result counts as the best.
        /// </summary>
        Highest,
        Least
    }
}
