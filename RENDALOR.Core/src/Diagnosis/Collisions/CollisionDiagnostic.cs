/*
 * Warning diagnostic under the simulation topic for detected collisions. It keeps a map from each
 * part to the parts it collides with, plus optional line locations.
 */
using System.Collections.Generic;
using RENDALOR.Alerts;
using RENDALOR.Objects.Parts;
using RENDALOR.Resources;
using RENDALOR.Spatial.Curves;

namespace RENDALOR.Diagnosis.Collisions
{
    public class CollisionDiagnostic : Diagnostic
    {
        /// <summary>
        /// The message counts dictionary entries, which are the parts with listed collisions. For
        /// example, 3 keys gives "3 collisions were found.", and a null dictionary gives
        /// "Collisions were found."
        /// </summary>
        public CollisionDiagnostic(
            DiagnosisPrecision                         precision,
            List<Alert>                                notifications,
            Dictionary<Part, List<Part>>               colliding = null,
            IEnumerable<Line> location = null)
            : base(
                  AlertTopics.Simulation,
                  AlertLevel.Warning,
                  "Collision Detected",
                  (colliding == null ? "Collisions" : $"{colliding.Count} collisions") +" were found.",
                  precision,
                  notifications)
        {
            this.Colliding = colliding;
            this.Location = location;
        }


        public Dictionary<Part, List<Part>> Colliding { get; }
        public IEnumerable<Line> Location { get; }

       
    }
}
