namespace RENDALOR.Procedures.Executors
{
    public class OfflineProcedureExecutor : ProcedureExecutorBase
    {
        /// <summary>
        /// Internal constructor, so instances can only be created from within this assembly.
        /// </summary>
        internal OfflineProcedureExecutor(Procedure procedure) : base(procedure)
        {
        }
    }
}
