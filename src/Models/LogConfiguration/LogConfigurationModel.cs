namespace HmiApplication.DataService.Models.LogConfiguration
{
    /// <summary>
    /// Use for holding the current logging configuration for a particular user.
    /// </summary>
    public class LogConfigurationModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the level of the logs configured for the particular user.
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// Gets or sets the user name associated with the logging configuration model.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the source of the logs configured for the particular user.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the logging output path of the logging strategy configured for the user.
        /// </summary>
        public string LogPath { get; set; }

        /// <summary>
        /// Gets or sets the message for the log configuration model.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the storage type of the log configured for the particular user.
        /// </summary>
        public string StorageType { get; set; }

        /// <summary>
        /// Gets or sets the logging storage frequency used by the particular user.
        /// </summary>
        public string Frequency { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the logging is enabled for the particular user.
        /// </summary>
        public string LogEnabled { get; set; }

        /// <summary>
        /// Gets or sets the max storage file-size of the logs configured for the particular user.
        /// </summary>
        public string MaxFileSize { get; set; }

        /// <summary>
        /// Gets or sets the max allowable rollback logs for the current log configured for the particular user.
        /// </summary>
        public string MaxSizeRollBackups { get; set; }

        /// <summary>
        /// Gets or sets the rolling file style for a particular user.
        /// </summary>
        public string RollingStyle { get; set; }

        /// <summary>
        /// Gets or sets the sys log server address for the particular user.
        /// </summary>
        public string SysLogServerAddress { get; set; }

        /// <summary>
        /// Gets or sets the system log server port used by the particular user.
        /// </summary>
        public string SysLogServerPort { get; set; }

        /// <summary>
        /// Gets or sets the logging type used by the particular user.
        /// </summary>
        public string LogType { get; set; }

        #endregion
    }
}
