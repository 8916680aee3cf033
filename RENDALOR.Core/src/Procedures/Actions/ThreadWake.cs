/*
 * Lists wake conditions, where Unset is -1, so Time, Event and Sync take 0, 1 and 2, and
 * default(ThreadWake) is Time, not Unset.
 */
using RENDALOR;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Procedures;
using RENDALOR.Graphs;

namespace RENDALOR.Procedures.Actions
{
    public enum ThreadWake
    {
        [EnumDescription("unset")]
        Unset = -1,
        [EnumDescription("time-based")]
        Time,
        [EnumDescription("event-based")]
        Event,
        [EnumDescription("sync-based")]
        Sync
    }
}
