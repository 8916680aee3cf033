/*
 * Declares the error-level alert, filed under the solving topic, for a target that causes a
 * collision inside the mechanism or with its environment.
 */
using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
    [DataContract]
    public class TargetCollisionAlert : Alert
    {
        #region Constructors

        [JsonConstructor]
        public TargetCollisionAlert() : base(AlertTopics.Solving, AlertLevel.Error, "Collision detected on target.", "The specified target leads to a collision within the mechanism or between the mechanism and the environment.") { }

        #endregion //Constructors
    }
}
