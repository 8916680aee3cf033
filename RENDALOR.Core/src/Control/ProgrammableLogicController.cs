/*
 * Defines a controller that registers a logic-graph executor when it is built and reports its
 * state as a full snapshot.
 */
using RENDALOR.Communications;
using RENDALOR.Communications.Logic;
using RENDALOR.Spatial;

using System.Collections.Generic;

namespace RENDALOR.Control
{
    public class ProgrammableLogicController : Controller
    {
        public ProgrammableLogicController(
            Identifier identity,
            IEnumerable<Protocol> protocols,
            Body body = null,
            List<LogicGraph> logicGraphs = null) :
            base(identity, protocols, body)
        {
            // The given logic graphs, possibly null, go to the executor, which is added to this
            // controller's subsystems.
            SubsystemManager.Add(new Subsystems.Execution.PLCExecutor(logicGraphs));
        }
        public override IBoardState GetCurrentState()
        {
            // All three flags are set, so mechanism, board and procedure states are all captured.
            return new ControllerState(this, true, true, true);
        }
    }
}
