/*
 * Declares an Execute contract that does not derive from IAction; it returns a bool and hands back
 * the touched sockets and buses in two out lists.
 */
using RENDALOR.Communications;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions.Processes;
using RENDALOR.Procedures.Executors;
using System.Collections.Generic;

namespace RENDALOR.Procedures.Actions
{
    public interface ICommunicationGraphModifyingAction
    {
        bool Execute(ProcedureExecutorBase executor, out List<ISocket> modifiedVertices, out List<Bus> modifiedEdges);
    }
}
