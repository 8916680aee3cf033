using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Discretization
{
    public partial class TargetState
    {
        /// <summary>
        /// Creates the state of a solved motion target.
        /// </summary>
        /// <param name="programmedKinematicState">The state the target is programmed at.</param>
        /// <param name="transitionalKinematicState">The state the motion passes on to the next one.</param>
        /// <param name="validatedKinematicState">The state reached once the target is solved.</param>
        /// <param name="resolvedToolOrientation">The state with the tool orientation resolved, if it was.</param>
        /// <param name="resolvedConfiguration">The state with the configuration resolved, if it was.</param>
        /// <param name="targetSolvingNotifications">The alerts raised while solving the target.</param>
        /// <param name="pathSolvingNotifications">The alerts raised while solving the path.</param>
        [JsonConstructor]
        public TargetState(KinematicState programmedKinematicState, KinematicState transitionalKinematicState,
            KinematicState validatedKinematicState, KinematicState resolvedToolOrientation = null,
            KinematicState resolvedConfiguration = null, List<Alert> targetSolvingNotifications = null,
            List<Alert> pathSolvingNotifications = null)
        {
            ProgrammedKinematicState = programmedKinematicState;
            TransitionalKinematicState = transitionalKinematicState;
            ValidatedKinematicState = validatedKinematicState;
            ResolvedToolOrientation = resolvedToolOrientation;
            ResolvedConfiguration = resolvedConfiguration;
            TargetSolvingNotifications = targetSolvingNotifications;
            PathSolvingNotifications = pathSolvingNotifications;
        }

        /// <summary>
        /// Copies a target state; the kinematic states are shared and the alert lists copied.
        /// </summary>
        /// <param name="clonee">The state to copy.</param>
        protected TargetState(TargetState clonee)
            : this(clonee.ProgrammedKinematicState, clonee.TransitionalKinematicState, clonee.ValidatedKinematicState,
                clonee.ResolvedToolOrientation, clonee.ResolvedConfiguration,
                clonee.TargetSolvingNotifications?.ToList(), clonee.PathSolvingNotifications?.ToList())
        {
        }
    }
}
