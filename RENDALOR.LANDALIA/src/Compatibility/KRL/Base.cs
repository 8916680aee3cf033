/*
 * Builds a base pose from a graph vertex, a motion action or a motion target, recording the source
 * as creator and copying its identity; the static Create overloads only forward to the
 * constructors.
 */
using System.Linq;
using RENDALOR.Procedures.Actions;
using RENDALOR.Objects;
using RENDALOR.Linguistics.DataExtraction;
using RENDALOR.Spatial;
using RENDALOR.Motion.Settings;

namespace RENDALOR.LANDALIA.Compatibility.KRL
{
    public class Base : Pos
    {
        public Base()
        {
        }

        public Base(IObjectGraphVertex reference) : base(reference?.LocationInWorld())
        {
            // A null vertex yields a pose with no creator or identity, and its location is
            // whatever the base constructor does with null.
            if (reference == null)
            {
                return;
            }

            _creator = reference;
            Identity = reference.Identity;
        }

        public Base(MotionAction action)
        {
            var reference = new RENDALOR.Linguistics.DataExtraction.Reference(action);
            _creator = reference;
            // True when any actor root maps to the kinematic actor's base vertex.
            var inBase = action.Actor.Roots.Any(v => action.KinematicActor.GetEquivalentVertex(v, out _) == action.KinematicActor.Base);
            // Uses the actor-base frame only when it exists and inBase holds; otherwise it uses
            // the reference's own frame.
            Frame = reference.FrameInActorBase == null || !inBase ? new EulerFrame(reference.Frame) : new EulerFrame(reference.FrameInActorBase);
            Identity = reference.Identity;
        }

        public static Base Create(RENDALOR.Objects.Reference reference)
        {
            return new Base(reference);
        }

        public static Base Create(Motion.Settings.Target target)
        {
            // Any null link in the chain passes null on, giving the empty pose described above.
            return new Base(target?.Frame?.CartesianFrame?.Host);
        }
        
        public static Base Create(IObjectGraphVertex reference)
        {
            return new Base(reference);
        }

        public static Base Create(MotionAction motionAction)
        {
            return new Base(motionAction);
        }
    }
}
