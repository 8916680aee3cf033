/*
 * Declares the warning-level alert, filed under the solving topic, for a mechanism that sits in a
 * singular position on its target.
 */
using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
    [DataContract]
    public class SingularPositionAlert : Alert
    {
        #region Constructors

        [JsonConstructor]
        public SingularPositionAlert() : base(AlertTopics.Solving, AlertLevel.Warning, "Singular position reached on target.", "The mechanism is in a singular position on the specified target.") { }

        #endregion //Constructors
    }
}
