namespace OneLine
{
    public enum LineHeader
    {
        /// <summary>
        /// None is 0 and is the default for an unset field.
        /// </summary>
        None, Short
    }
}
