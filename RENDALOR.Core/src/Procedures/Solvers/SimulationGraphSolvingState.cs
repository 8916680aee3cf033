/*
 * Records the action currently being solved and the most recent motion action among those
 * assigned. From that motion's actor it lazily builds a volumetric kinematic graph, which stays
 * cached until it is expired or the state is reset.
 */
using RENDALOR.Kinematics;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;

namespace RENDALOR.Procedures.Solvers
{
    public class SimulationGraphSolvingState
    {
        private KinematicGraph _kinematicActor;
        private Action _currentAction;
    
        internal KinematicGraph KinematicActor => _kinematicActor ?? (_kinematicActor = RecalculateKinematicActor());
    
        public Action CurrentAction
        {
            get => _currentAction;
            set {
                _currentAction = value;
                if (_currentAction is MotionAction m) LastMotionAction = m; //here the last action that is a motion will be stored
            }
        }
        public MotionAction LastMotionAction { get; private set; }
    
        /// <summary>
        /// Needs a motion action to have been assigned first. Setting CurrentAction does not clear
        /// the cache, so the cached graph keeps the earlier actor until ExpireKinematicActor is
        /// called.
        /// </summary>
        private KinematicGraph RecalculateKinematicActor() => new KinematicGraph(LastMotionAction.Actor, RepresentationLevel.Volumetric);

        public void ExpireKinematicActor() => _kinematicActor = null;

        public void Reset()
        {
            ExpireKinematicActor();
            _currentAction = null;
            LastMotionAction = null;
        }
    }
}
