/*
 * Base for LANDALIA robot controllers. It builds a RobotController with no body and falls back to
 * a generic identity when none is given. It also adds the Electrical protocol to whatever
 * protocols were supplied.
 */
using RENDALOR.Control;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using System.Collections.Generic;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Communications;
using System.Runtime.Serialization;
using RENDALOR.Communications.Protocols;
using RENDALOR.Control.Subsystems;
using RENDALOR.Spatial;

namespace RENDALOR.LANDALIA.Control
{
    [DataContract]
    public abstract class LANDALIAController : RobotController
    {
        #region Constructors
        protected LANDALIAController(Identifier identity, IEnumerable<Protocol> protocols = null)
            : base(
                identity ?? new Identifier("LANDALIA Controller"), 
                protocols, 
                (Body)null 
            )
        {
            // Runs after the base constructor has filled Protocols, so Electrical is appended to
            // any caller-supplied list.
            Protocols.Add(Electrical.Instance);
        }

        protected LANDALIAController(LANDALIAController clonee) : base(clonee)
        {
        }
        #endregion
    }
}
