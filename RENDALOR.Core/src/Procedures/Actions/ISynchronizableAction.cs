/*
 * Adds to actions their sync settings, a read-only IsSynchronous flag, an integer SyncIndex and a
 * settable end-of-sequence marker.
 */
using RENDALOR;
using RENDALOR.Graphs;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Motion.Settings;

namespace RENDALOR.Procedures.Actions
{
    public interface ISynchronizableAction : IAction
    {
        SyncSettings Sync { get; set; }
        bool IsSynchronous { get; }
        int SyncIndex { get; set; }
        bool EndOfSynchronousSequence { get; set; }
    }
}
