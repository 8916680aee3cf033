/*
 * Wraps a data-extraction tool built from a kinematic graph and exposes its tool frame, mass and
 * center of mass for URScript use. Equality and hashing compare those three values, so two tools
 * built separately can still be equal.
 */
using System;
using RENDALOR.Kinematics;
using RENDALOR.Linguistics.DataExtraction;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using RENDALOR.Units.Mass;

namespace RENDALOR.UniversalRobots.Compatibility.URScript
{
    public class Tool : Identified, IEquatable<Tool>
    {
        /// <summary>
        /// Source of the identity and of every exposed value; each property reads it again on every
        /// access.
        /// </summary>
        private readonly Linguistics.DataExtraction.Tool _creator;
        public Tool(KinematicGraph mechanism)
        {
            _creator    = new Linguistics.DataExtraction.Tool(mechanism);
            Identity    = _creator.Identity;
        }

        public MatrixFrame Frame => _creator?.ToolFrame ?? MatrixFrame.Identity;
        public Mass Mass
        {
            get
            {
                var mass = _creator?.Mass;
                // When the creator reports no mass, the property returns null instead of a default
                // mass.
                return mass.HasValue ? (Mass)mass.Value : null;
            }
        }
        public MatrixFrame CenterOfMass => _creator?.CenterOfMass;

        public static Tool Create(MotionAction motionAction)
            => new Tool(motionAction?.KinematicActor);

        public bool Equals(Tool other)
        {
            if ( ReferenceEquals(null, other) ) return false;
            if ( ReferenceEquals(this, other) ) return true;
            // Equal creators settle equality early; otherwise the frame, mass and center of mass
            // are compared.
            if ( _creator != null && Equals(_creator, other._creator) ) return true;
            return Equals(Frame, other.Frame) && Equals(Mass, other.Mass) && Equals(CenterOfMass, other.CenterOfMass);
        }

        public override bool Equals(object obj)
            => Equals(obj as Tool);

        public override int GetHashCode()
        {
            // Multiplication by 397 may overflow; unchecked lets it wrap instead of throwing.
            unchecked
            {
                var hashCode = Frame?.GetHashCode() ?? 0;
                hashCode = ( hashCode * 397 )                  ^ Mass?.GetHashCode() ?? 0;
                hashCode = ( hashCode * 397 )                  ^ CenterOfMass?.GetHashCode() ?? 0;
                return hashCode;
            }
        }
    }
}
