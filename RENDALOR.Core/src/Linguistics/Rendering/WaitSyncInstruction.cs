/*
 * Base for exporter-specific instructions that wait on synchronisation. PopulateVariables copies
 * the action's sync settings into Sync, which stays unset until that call.
 */
using RENDALOR.Linguistics.Export;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.Linguistics.Rendering
{
    public abstract class WaitSyncInstruction : Instruction<WaitSyncAction>
    {
        public WaitSyncInstruction(WaitSyncAction action) : base(action) { }

        protected SyncSettings Sync { get; private set; }

        public override string ToString()
        {
            return $"WAIT {Action}";
        }

        public override void PopulateVariables(ILanguageExporter exporter)
        {
            Sync = Action.Sync;
        }
    }
}
