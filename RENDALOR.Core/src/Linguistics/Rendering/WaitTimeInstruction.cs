/*
 * Base for exporter-specific timed waits. PopulateVariables copies the wait duration from the
 * action's settings into Time, which holds its default until that call.
 */
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units.Time;

namespace RENDALOR.Linguistics.Rendering
{
    public abstract class WaitTimeInstruction : Instruction<WaitTimeAction>
    {
        public WaitTimeInstruction(WaitTimeAction action) : base(action) { }

        protected Time Time { get; set; }

        public override string ToString()
        {
            return $"WAIT {Action}";
        }

        public override void PopulateVariables(ILanguageExporter exporter)
        {
            Time = Action.Settings.Time;
        }
    }
}
