using System.Collections.Generic;

namespace RENDALOR.Alerts
{
    /// <summary>
    /// One alert standing for several alerts that share a title; the merged ones are kept as its
    /// inner alerts.
    /// </summary>
    public class AggregateAlert : Alert
    {
        public AggregateAlert(string topic, AlertLevel severity, string title, string message, IEnumerable<Alert> innerAlerts)
            : base(topic, severity, title, message)
        {
            InnerAlerts = new List<Alert>(innerAlerts ?? new Alert[0]);
        }

        public List<Alert> InnerAlerts { get; }
    }
}
