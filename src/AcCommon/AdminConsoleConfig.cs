namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// The program's configuration as one instance (Ins): application settings and the log.
    /// </summary>
    public sealed class AdminConsoleConfig
    {
        /// <summary>
        /// The configuration.
        /// </summary>
        public static AdminConsoleConfig Ins { get; } = new AdminConsoleConfig();

        /// <summary>
        /// Application settings.
        /// </summary>
        public ConfigDataApplication configDataApplication { get; } = new ConfigDataApplication();

        /// <summary>
        /// The application log (SharedInstance.AppLog).
        /// </summary>
        public ApplicationLog AppLog
        {
            get { return SharedInstance.AppLog; }
        }

        /// <summary>
        /// Application settings from AdminConsole.ini.
        /// </summary>
        public sealed class ConfigDataApplication
        {
            /// <summary>
            /// Whether the device jobs time their steps (setting TimeMeasurement).
            /// </summary>
            public bool TimeMeasurement { get; } = SharedInstance.GetSetting("TimeMeasurement", false);
        }
    }
}
