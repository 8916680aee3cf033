// Stand-in for Prism's Prism.Logging (ILoggerFacade, Category, Priority, TextLogger).
using System;
using System.Globalization;
using System.IO;

namespace Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>
    /// Writes each log entry as one line to the console output.
    /// </summary>
    public class TextLogger : ILoggerFacade, IDisposable
    {
        private readonly TextWriter _writer = Console.Out;

        public void Log(string message, Category category, Priority priority)
        {
            _writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{1}: {2}. Priority: {3}. Timestamp:{0:u}.", DateTime.Now, category.ToString().ToUpper(CultureInfo.InvariantCulture), message, priority));
        }

        public void Dispose()
        {
            _writer.Flush();
        }
    }
}
