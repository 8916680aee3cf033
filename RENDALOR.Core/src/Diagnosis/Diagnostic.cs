/*
 * An aggregate alert that also carries the precision of the diagnosis that produced it, set once
 * in the protected constructor with topic, level, title, message and notifications.
 */
using RENDALOR.Alerts;
using System.Collections.Generic;

namespace RENDALOR.Diagnosis
{
    [System.Runtime.Serialization.DataContract]
    public class Diagnostic : AggregateAlert, IDiagnostic
    {
        [System.Runtime.Serialization.DataMember]
        public DiagnosisPrecision Precision { get; }

        protected Diagnostic(string topic, AlertLevel criticality, string title, string message, DiagnosisPrecision precision, List<Alert> notifications) : base(topic, criticality, title, message, notifications)
        {
            Precision = precision;
        }
    }
}
