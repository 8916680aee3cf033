/*
 * Two graph operations, connect and disconnect, each with an EnumDescription display text; the
 * trailing comma after Disconnect adds no member.
 */
using RENDALOR;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Communications;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions.Processes;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Graphs;

namespace RENDALOR.Procedures.Actions
{
    public enum GraphOperation
    {
        [EnumDescription("connect")]
        Connect,
        [EnumDescription("disconnect")]
        Disconnect,
    }
}
