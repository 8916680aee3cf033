using System;
using RENDALOR.Alerts;
using RENDALOR.Extensibility;
using RENDALOR.Objects;
using RENDALOR.Reflection;
using RENDALOR.Units;

namespace RENDALOR.Motion.Settings.Kinematics
{
    /// <summary>
    /// Marks an advanced settings resolver that, if used, can offer up the target
    /// that was used at instantiation for purposes of rapids (internally marked as 
    /// the ReferencedTarget--local). 
    /// </summary>
    public interface ITargetReferencedResolver
    {
        /// <summary>
        /// Comparison target, referenced for use when the resolver is used as the 
        /// cascade for assignment
        /// </summary>
        Target ReferencedTarget {get; set;}
    }
}
