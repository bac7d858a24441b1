namespace GarviNix.Logging
{
    /// <summary>
    /// Binds a <see cref="TraceLog"/> key to the log4net logger and appender names it writes to.
    /// </summary>
    public sealed class TraceLogDefinition
    {
        public TraceLog Key { get; }
        public string LoggerName { get; }
        public string AppenderName { get; }

        // True when the log is scoped to a profile.
        public bool ScopedToProfile { get; }

        /// <summary>
        /// Values are set once here and cannot change afterwards, since the properties are
        /// get-only. Arguments are stored unchecked.
        /// </summary>
        public TraceLogDefinition(TraceLog key, string loggerName, string appenderName, bool scopedToProfile)
        {
            Key = key;
            LoggerName = loggerName;
            AppenderName = appenderName;
            ScopedToProfile = scopedToProfile;
        }
    }
}
