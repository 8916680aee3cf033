/*
 * Alert subtype for missing arguments; its constructors forward topic, severity, title, message
 * and an optional inner exception unchanged to the Alert base.
 */
using System;

using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
    public class ArgumentMissingAlert : Alert
    {
        public ArgumentMissingAlert()
        {
        }

        public ArgumentMissingAlert(string topic, AlertLevel severity, string title, string message)
            : base(topic, severity, title, message)
        {
        }

        public ArgumentMissingAlert(string topic, AlertLevel severity, string title, string message, Exception innerException)
            : base(topic, severity, title, message, innerException)
        {
        }
    }
}
