using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.Linguistics.Rendering
{
    /// <summary>
    ///   Defines a base instruction for <see cref="ForceControlMotionAction" />s.
    /// </summary>
    /// <seealso cref="ForceControlMotionAction" />
    public abstract class ForceControlInstruction : MotionInstruction
    {
        /// <summary>
        ///   Instantiates a new instance of the <see cref="ForceControlInstruction" /> class.
        /// </summary>
        /// <param name="action">The defining procedure action.</param>
        public ForceControlInstruction(ForceControlMotionAction action) : base(action)
        {
            // The typed copy keeps the force-specific settings reachable without casting the base
            // Action, which is typed as MotionAction.
            ForceMotionAction = action;
        }

        /// <summary>
        ///   Gets the force motion action defining the procedure action.
        /// </summary>
        /// <seealso cref="ForceControlMotionAction" />
        protected ForceControlMotionAction ForceMotionAction { get; }

        /// <summary>
        ///   Gets the force settings to use.
        /// </summary>
        /// <seealso cref="ForceControlSettings" />
        protected ForceControlSettings ForceSettings { get; private set; }

        /// <summary>
        ///   Gets a value indicating whether this instruction represents the first motion in a directly-preceding sequence of
        ///   motions in the procedure.
        /// </summary>
        protected bool IsFirst { get; private set; }

        /// <summary>
        ///   Gets a value whether this instruction represents the last motion in a directly-following sequence of motions in the
        ///   procedure.
        /// </summary>
        protected bool IsLast { get; private set; }

        /// <inheritdoc />
        public override string ToString() => $"FORCE MOTION {Action}";

        /// <inheritdoc />
        public override void PopulateVariables(ILanguageExporter exporter)
        {
            // The base call must run first so that every shared motion setting is filled before
            // the force-specific ones are added.
            base.PopulateVariables(exporter);

            ForceSettings = ForceMotionAction.ForceSettings;
            // A motion counts as first when the previous motion in the simulation graph is not a
            // force motion, including when there is no previous motion at all, because the is-test
            // is false for null.
            IsFirst = !(exporter.Procedure.SimulationGraph.GetPrevious<MotionAction>(Action) is ForceControlMotionAction);
            // By the same rule, the last force motion in a run is one whose next motion is not a
            // force motion or does not exist.
            IsLast = !(exporter.Procedure.SimulationGraph.GetNext<MotionAction>(Action) is ForceControlMotionAction);
        }
    }
}
