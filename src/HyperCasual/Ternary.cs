namespace HyperCasual
{
    /// <summary>
    /// A yes or no that may not be known yet. Undefined is 0, so a fresh or missing value is
    /// Undefined.
    /// </summary>
    public enum Ternary
    {
        Undefined = 0,
        True = 1,
        False = 2
    }
}
