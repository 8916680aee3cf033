/*
 * Alert subtype for conflicting arguments; its constructors pass topic, severity, title, message
 * and an optional inner exception unchanged to the Alert base.
 */
using System;

using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
    public class ArgumentConflictAlert : Alert
    {
        public ArgumentConflictAlert()
        {
        }

        public ArgumentConflictAlert(string topic, AlertLevel severity, string title, string message)
            : base(topic, severity, title, message)
        {
        }

        public ArgumentConflictAlert(string topic, AlertLevel severity, string title, string message, Exception innerException)
            : base(topic, severity, title, message, innerException)
        {
        }
    }
}
