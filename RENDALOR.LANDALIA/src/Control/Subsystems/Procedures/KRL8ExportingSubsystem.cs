/*
 * Exporting subsystem for KRL version 8.0. The attribute registers it as a capability
 * implementation for KRC4 controllers, and the constructor passes "8.0" to the base, which builds
 * the KRL language identifier from it.
 */
using RENDALOR.Control.Subsystems;
using RENDALOR.Reflection.Attributes;
using System.Runtime.Serialization;

namespace RENDALOR.LANDALIA.Control.Subsystems.Procedures
{
    [ControllerCapabilityImplementation("LANDALIA KRL 8.0",
        "Translates procedures to LANDALIA KRL 8.0",
        typeof(KRC4), "8.0", true)]
    [DataContract]
    public class KRL8ExportingSubsystem : KRLExportingSubsystem
    {
        #region Construction
        public KRL8ExportingSubsystem() : base("8.0")
        {
            
        }

        protected KRL8ExportingSubsystem(KRL8ExportingSubsystem clonee) : base(clonee)
        {
            
        }

        public override IControllerSubsystem Clone()
        {
            return new KRL8ExportingSubsystem(this);
        }

        #endregion

    }
}
