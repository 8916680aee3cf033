/*
 * Five visit states with display texts; Running is 0, so a default ProcedureVisitState reads as
 * running rather than stopped.
 */
using RENDALOR;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Procedures;

namespace RENDALOR.Procedures
{
    public enum ProcedureVisitState
    {
        [EnumDescription("running")]
        Running,
        [EnumDescription("jumping")]
        Jumping,
        [EnumDescription("stopped")]
        Stopped,
        [EnumDescription("complete")]
        Complete,
        [EnumDescription("aborted")]
        Aborted,
    }
}
