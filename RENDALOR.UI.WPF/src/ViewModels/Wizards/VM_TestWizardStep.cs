/*
 * Wizard step with empty Execute, Cancel and Reset; nothing in it calls NotifyCompletion, so it
 * never marks itself complete.
 */
namespace RENDALOR.UI.WPF.ViewModels.Wizards
{
    public class VM_TestWizardStep : VM_WizardStep
    {
        public VM_TestWizardStep(VM_Wizard wizard, string title, string description) : base(wizard, title, description)
        {
        }

        protected internal override void Execute()
        {

        }

        protected internal override void Cancel()
        {

        }

        protected internal override void Reset()
        {

        }
    }
}
