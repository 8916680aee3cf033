/*
 * Writes NuGet log messages to a single text file, one line per message, with a UTC timestamp to
 * the millisecond and the level name in brackets. Every level-specific and message-based override
 * sends its text to Log or LogAsync, and both append under a lock held by this instance. The file
 * is opened for each message and not kept open. Levels outside Debug through Error throw.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using NuGet.Common;
using RENDALOR.Resources;

namespace RENDALOR.Web.Content
{
    /// <summary>
    /// Logs to a text file
    /// </summary>
    public class TextFileLogger : NullLogger
    {
        /// <summary>
        /// Fully qualified name of the file
        /// </summary>
        public readonly string FullPath;

        // Locker to ensure that only a single thread is writing to the file at a time
        private readonly object _locker = new object();

        /// <summary>
        /// A null or empty extension falls back to the shared log extension, and the file name and
        /// extension are joined with a dot.
        /// </summary>
        public TextFileLogger(string path, string fileName, string extension = null)
        {
            if (string.IsNullOrEmpty(extension))
                extension = FileExt.Log;

            FullPath = Path.Combine(path, fileName + "." + extension);
        }

        public override void Log(LogLevel level, string data)
        {
            switch (level)
            {
                case LogLevel.Debug:
                case LogLevel.Verbose:
                case LogLevel.Information:
                case LogLevel.Minimal:
                case LogLevel.Warning:
                case LogLevel.Error:
                    // The lock belongs to this instance, so it orders writes only among callers of
                    // the same logger, not other writers of the same file.
                    lock (_locker)
                    {
                        var output = $"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff} [{level}] {data}";
                        File.AppendAllText(FullPath, output + Environment.NewLine);
                    }

                    break;
                default:
                    // Any value outside the six named levels is rejected rather than written.
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }

        /// <summary>
        /// Does the same synchronous write as Log and then returns an already completed task.
        /// </summary>
        public override Task LogAsync(LogLevel level, string data)
        {
            switch (level)
            {
                case LogLevel.Debug:
                case LogLevel.Verbose:
                case LogLevel.Information:
                case LogLevel.Minimal:
                case LogLevel.Warning:
                case LogLevel.Error:
                    lock (_locker)
                    {
                        var output = $"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff} [{level}] {data}";
                        File.AppendAllText(FullPath, output + Environment.NewLine);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }

            return Task.CompletedTask;
        }

        public override void Log(ILogMessage message) => Log(message.Level, message.Message);

        /// <summary>
        /// Goes through the level-based LogAsync, which itself writes synchronously.
        /// </summary>
        public override async Task LogAsync(ILogMessage message) => await LogAsync(message.Level, message.Message).ConfigureAwait(false);

        public override void LogDebug(string data) => Log(LogLevel.Debug, data);

        public override void LogVerbose(string data) => Log(LogLevel.Verbose, data);

        public override void LogInformation(string data) => Log(LogLevel.Information, data);

        public override void LogMinimal(string data) => Log(LogLevel.Minimal, data);

        public override void LogWarning(string data) => Log(LogLevel.Warning, data);

        public override void LogError(string data) => Log(LogLevel.Error, data);

        /// <summary>
        /// Summary messages are written at Information level, the same as ordinary information
        /// messages.
        /// </summary>
        public override void LogInformationSummary(string data) => Log(LogLevel.Information, data);
    }
}
