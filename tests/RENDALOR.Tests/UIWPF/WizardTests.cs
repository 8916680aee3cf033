using RENDALOR.UI.WPF.ViewModels.Wizards;
using Xunit;

namespace RENDALOR.Tests.UIWPF
{
    public class WizardTests
    {
        class Step : VM_WizardStep
        {
            public Step(VM_Wizard wizard) : base(wizard, "", "") { }
            public void Complete() => NotifyCompletion();
            protected override void Execute() { }
            protected override void Cancel() { }
            protected override void Reset() { }
        }

        [Fact]
        public void Completing_a_step_picked_by_the_user_moves_to_the_step_after_it()
        {
            var wizard = new VM_Wizard();
            var first = new Step(wizard);
            var second = new Step(wizard);
            var third = new Step(wizard);
            wizard.Steps.Add(first);
            wizard.Steps.Add(second);
            wizard.Steps.Add(third);
            wizard.Start();

            wizard.SelectedStep = second;
            second.Complete();

            Assert.Same(third, wizard.SelectedStep);
        }
    }
}
