/*
 * Two ways of visiting a procedure: motion sequencing (Sequencing, 0) and execute (Execute, 1).
 */
using RENDALOR;
using RENDALOR.Control;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Procedures;

namespace RENDALOR.Procedures
{
    public enum ProcedureVisit
    {
        [EnumDescription("motion sequencing")]
        Sequencing,
        [EnumDescription("execute")]
        Execute,
    }
}
