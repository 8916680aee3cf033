/*
 * Alert subtype for null or invalid arguments, whose constructors forward to the Alert base.
 */
using System;

using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
    public class ArgumentInvalidAlert : Alert
    {
        public ArgumentInvalidAlert()
        {
        }

        /// <summary>
        /// Fixes the topic to Argument and the level to Error; an argumentName of path gives the
        /// message Null or invalid argument: path.
        /// </summary>
        public ArgumentInvalidAlert(string title, string argumentName)
            : this(AlertTopics.Argument, AlertLevel.Error, title, "Null or invalid argument: " + argumentName + ".")
        {
        }

        public ArgumentInvalidAlert(string topic, AlertLevel severity, string title, string message)
            : base(topic, severity, title, message)
        {
        }

        public ArgumentInvalidAlert(string topic, AlertLevel severity, string title, string message, Exception innerException)
            : base(topic, severity, title, message, innerException)
        {
        }
    }
}
