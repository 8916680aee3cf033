using System.Collections.Generic;
using System.Linq;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Tests.Core.Procedures;
using RENDALOR.UI.WPF.ViewModels.Simulation;
using Xunit;

namespace RENDALOR.Tests.UIWPF
{
    [Collection("Core session")]
    public class ExecutedActionSetTests
    {
        public ExecutedActionSetTests() => CoreSession.Start();

        private static Procedure Nest(params Procedure[] procedures)
        {
            Procedure nested = null;
            Procedure.Combine(ref nested, null, procedures.ToList(), false, out nested);
            return nested;
        }

        private static IEnumerable<VM_ExecutedAction> Shown(VM_ExecutedActionSetBase set)
            => set.Actions.SelectMany(a => new[] { a }.Concat(a is VM_ExecutedActionSet s ? Shown(s) : Enumerable.Empty<VM_ExecutedAction>()));

        [Fact]
        public void A_sibling_after_a_set_nested_two_deep_follows_all_its_shown_items()
        {
            // root > [ set > [ move > motion ], move > motion ]
            var procedure = Nest(Nest(RobotCell.Move(RobotCell.At(-0.4, -0.2, 0.3))), RobotCell.Move(RobotCell.At(-0.5, -0.2, 0.3)));

            var root = new VM_ExecutedActionSet(0, -1, procedure, (ActionSet)procedure.Root);

            Assert.Equal(Enumerable.Range(1, 5), Shown(root).Select(a => a.Index));
        }
    }
}
