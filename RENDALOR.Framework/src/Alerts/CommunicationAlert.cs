/*
 * Alert subtype for communication problems; its parameterized constructors fix the topic to
 * Control and take severity, title, message and an optional inner exception.
 */
using System;

using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
    public class CommunicationAlert : Alert
    {
        public CommunicationAlert()
        {
        }

        public CommunicationAlert(AlertLevel severity, string title, string message)
            : base(AlertTopics.Control, severity, title, message)
        {
        }

        public CommunicationAlert(AlertLevel severity, string title, string message, Exception innerException)
            : base(AlertTopics.Control, severity, title, message, innerException)
        {
        }
    }
}
