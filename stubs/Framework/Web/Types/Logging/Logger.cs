// Stand-in for the Framework.Web library's logging, which isn't here: a line per call on standard error.
namespace Framework.Web.Types.Logging
{
    using System;

    /// <summary>
    /// The application's logger.
    /// </summary>
    public interface IWebLogger
    {
        /// <summary>
        /// Logs an error with its exception.
        /// </summary>
        /// <param name="source">The source of the message.</param>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        void LogError(string source, string message, Exception exception);

        /// <summary>
        /// Logs an error with a detail text.
        /// </summary>
        /// <param name="source">The source of the message.</param>
        /// <param name="message">The message.</param>
        /// <param name="detail">The detail.</param>
        void LogError(string source, string message, string detail);

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="source">The source of the message.</param>
        /// <param name="message">The message.</param>
        void LogError(string source, string message);

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="source">The source of the message.</param>
        /// <param name="message">The message.</param>
        void LogWarning(string source, string message);

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="source">The source of the message.</param>
        /// <param name="message">The message.</param>
        void LogDebug(string source, string message);
    }

    /// <summary>
    /// Creates the logger of a source.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Initializes a new instance of the Logger class.
        /// </summary>
        /// <param name="source">The source that logs.</param>
        public Logger(string source)
        {
            Instance = new StandardErrorLogger();
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        public IWebLogger Instance { get; }

        private sealed class StandardErrorLogger : IWebLogger
        {
            public void LogError(string source, string message, Exception exception)
            {
                Write(source, "ERROR", message + " " + exception);
            }

            public void LogError(string source, string message, string detail)
            {
                Write(source, "ERROR", message + " " + detail);
            }

            public void LogError(string source, string message)
            {
                Write(source, "ERROR", message);
            }

            public void LogWarning(string source, string message)
            {
                Write(source, "WARN", message);
            }

            public void LogDebug(string source, string message)
            {
                Write(source, "DEBUG", message);
            }

            private static void Write(string source, string level, string message)
            {
                Console.Error.WriteLine(source + " " + level + " " + message);
            }
        }
    }
}
