/*
 * Lists three assembly operations, each with an EnumDescription display text; ChangeActiveEndPoint
 * is added to the connect and disconnect pair that GraphOperation also has.
 */
using RENDALOR;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Communications;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Graphs;

namespace RENDALOR.Procedures.Actions
{
    public enum AssemblyOperation
    {
        [EnumDescription("connect")]
        Connect,
        [EnumDescription("disconnect")]
        Disconnect,
        [EnumDescription("change active end point")]
        ChangeActiveEndPoint
    }
}
