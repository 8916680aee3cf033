using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Communications;
using RENDALOR.Reflection.Attributes;
using System;

namespace RENDALOR.Control.Subsystems
{
    /// <summary>
    /// WHAT: Defines a generic controller subsystem.
    /// </summary>
    public interface IControllerSubsystem : ICloneable<IControllerSubsystem>
    {
        #region Properties

        /// <summary>
        /// WHAT: The controller this subsystem works on.
        /// </summary>
        IController Controller { get; set; }

        #endregion //Properties
    }
}
