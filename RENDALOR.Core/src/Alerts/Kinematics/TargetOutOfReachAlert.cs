/*
 * Declares the error-level alert, filed under the solving topic, for a target outside the
 * mechanism's workspace boundaries, singular configurations included.
 */
using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
    [DataContract]
    public class TargetOutOfReachAlert : Alert
    {
        #region Constructors

        [JsonConstructor]
        public TargetOutOfReachAlert() : base(AlertTopics.Solving, AlertLevel.Error, "The specified target is out of reach.", "The mechanism cannot reach the specified target due to mechanism workspace boundaries (including singular configurations).") { }

        #endregion //Constructors
    }
}
