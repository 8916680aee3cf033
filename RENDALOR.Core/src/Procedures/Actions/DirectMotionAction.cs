/*
 * Defines an action that moves a mechanism straight to a target joint frame without planning a
 * path. Planning only checks that settings exist and marks itself complete. Execution sets each
 * joint to the matching value in the target frame, and only in joint space.
 */
using RENDALOR.Alerts;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public class DirectMotionAction : Action<DirectMotionActionSettings>
    {
        public override string TypeAlias { get; } = "Direct Motion";
        [JsonConstructor]
        public DirectMotionAction(DirectMotionActionSettings settings, string alias = default) : base(settings, alias) { }
        protected internal DirectMotionAction(DirectMotionAction clonee, bool keepIdentity = false) : base(clonee, keepIdentity) { }
        public DirectMotionAction(Procedure procedure, Action parent, DirectMotionActionSettings settings, string alias = default) : base(procedure, parent, settings, alias) { }

        public override Action Clone() => new DirectMotionAction(this);

        public override string GetDescription() => MotionAction.GetMotionDescription(Settings);

        public override void InitializePlanning(ProcedureSolverBase solver)
        {
            if (Settings is null) throw new ArgumentInvalidAlert("Direct motion action solving failed.", "settings");

            // No solving is done, so planning completes as soon as settings are present; null
            // settings throw first.
            PlanningStatus = PlanningStep.Complete;
        }

        public override bool Execute(ProcedureExecutorBase executor)
        {
            // The action is flagged complete before any check, so a false return below still
            // leaves it complete.
            IsExecutionComplete = true;

            if (Settings is null) return true;

            // The target needs exactly one value per degree of freedom; a six-joint actor with a
            // five-value frame returns false and nothing moves.
            if (Settings.Target.Frame.JointFrame.Count != Settings.Actor.DegreesOfFreedom) return false;

            MotionSpace space = Settings.Space;

            for (int i = 0; i < Settings.Target.Frame.JointFrame.Count; i++)
            {
                // Any space other than joint space returns false on the first pass, before any
                // joint is actuated.
                switch (space)
                {
                    case MotionSpace.Joint:
                        // Joint i takes value i of the target frame.
                        Settings.Actor.Joints[i].Actuate(Settings.Target.Frame.JointFrame.Values[i], true);
                        break;
                    default:
                        return false;
                }
            }

            return true;
        }
    }
}
