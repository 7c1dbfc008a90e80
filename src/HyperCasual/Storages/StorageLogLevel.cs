namespace HyperCasual.Storages
{
    /// <summary>
    /// A static variable to controll logging in Storage module.
    /// </summary>
    public static class StorageLogLevel
    {
        /// <summary>
        /// At Info level, saves and missing keys are logged.
        /// </summary>
        public static LogLevel LogLevel = LogLevel.Info;
    }
}
