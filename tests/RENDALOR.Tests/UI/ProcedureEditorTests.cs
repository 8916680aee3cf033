using System.Collections.Generic;
using System.Linq;
using RENDALOR.Procedures;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Tests.Core.Procedures;
using RENDALOR.UI.WPF.ViewModels.Editors.Procedures;
using Xunit;

namespace RENDALOR.Tests.UI {
    [Collection("Core session")]
    public class ProcedureEditorTests {
        public ProcedureEditorTests() => CoreSession.Start();

        [Fact]
        public void DuplicatedActionSetIsTheParentOfItsCopiedChildren() {
            Procedure procedure = null;
            Procedure.Combine(ref procedure, "outer", new List<Procedure> { RobotCell.Move(RobotCell.At(-0.4, -0.2, 0.3)) }, false, out procedure);
            var set = new VM_ActionProxy(null, procedure.Root, procedure).Children.Single();

            var copy = set.Clone();

            Assert.Same(copy, copy.Children.Single().Parent);
        }
    }
}
