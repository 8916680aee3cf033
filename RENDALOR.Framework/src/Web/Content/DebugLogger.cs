/*
 * Implements the NuGet logger on top of NullLogger so that every LogX call funnels into Log(level,
 * data). That method only checks that the level is one of six named values and throws
 * ArgumentOutOfRangeException for any other value, such as an integer cast to LogLevel; no text is
 * written anywhere. The async and ILogMessage overloads route to the same check, so callers get
 * the same outcome whichever entry point they use.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using NuGet.Common;

namespace RENDALOR.Web.Content
{
    public class DebugLogger : NullLogger
    {
        public override void LogDebug(string data)
        {
            Log(LogLevel.Debug, data);
        }

        public override void LogVerbose(string data)
        {
            Log(LogLevel.Verbose, data);
        }

        public override void LogInformation(string data)
        {
            Log(LogLevel.Information, data);
        }

        public override void LogMinimal(string data)
        {
            Log(LogLevel.Minimal, data);
        }

        public override void LogWarning(string data)
        {
            Log(LogLevel.Warning, data);
        }

        public override void LogError(string data)
        {
            Log(LogLevel.Error, data);
        }

        /// <summary>
        /// Summaries are treated as ordinary Information messages.
        /// </summary>
        public override void LogInformationSummary(string data)
        {
            Log(LogLevel.Information, data);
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
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }

        /// <summary>
        /// The level check runs synchronously, so an unknown level throws before any Task is
        /// returned instead of producing a faulted task.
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
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Unwraps the message and applies the level check to its Level; Message is passed along
        /// but not used.
        /// </summary>
        public override void Log(ILogMessage message)
        {
            Log(message.Level, message.Message);
        }

        /// <summary>
        /// Because this method is async, a throw from the inner LogAsync is captured into the
        /// returned Task and surfaces when that Task is awaited.
        /// </summary>
        public override async Task LogAsync(ILogMessage message)
        {
            await LogAsync(message.Level, message.Message)
                .ConfigureAwait(false);
        }
    }

}
