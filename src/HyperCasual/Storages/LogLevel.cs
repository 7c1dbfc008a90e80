namespace HyperCasual.Storages
{
    public enum LogLevel
    {
        /// <summary>
        /// Without explicit numbers, Vorbose is 0 and is the default value; Info is 1.
        /// </summary>
        Vorbose, Info
    }
}
