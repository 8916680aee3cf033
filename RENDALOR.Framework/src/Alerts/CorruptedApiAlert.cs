/*
 * Alert subtype for a corrupted API; its parameterized constructors fix the topic to System and
 * take severity, title, message and an optional inner exception.
 */
using System;

using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
    public class CorruptedApiAlert : Alert
    {
        public CorruptedApiAlert()
        {
        }

        public CorruptedApiAlert(AlertLevel severity, string title, string message)
            : base(AlertTopics.System, severity, title, message)
        {
        }

        public CorruptedApiAlert(AlertLevel severity, string title, string message, Exception innerException)
            : base(AlertTopics.System, severity, title, message, innerException)
        {
        }
    }
}
