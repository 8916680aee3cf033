/*
 * Edits an action set's render content as expression text. ParseCommand converts the text to a
 * ProcedureTemplate and stores it as the override. Expression reads the override's syntax string
 * back.
 */
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures.Actions;
using Prism.Commands;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures {
    public class VM_CustomActionEditor : VM_ActionSetEditor {
        public VM_CustomActionEditor() {
            ParseCommand = new DelegateCommand<string>(Parse);
            ClearFocusCommand = new DelegateCommand(() => {
                Keyboard.ClearFocus();
                // Raising Expression after focus is cleared makes the bound text show the stored
                // syntax string again.
                OnPropertyChanged(nameof(Expression));
            });
        }
        
        public ICommand ParseCommand { get; }
        public ICommand ClearFocusCommand { get; }
        public string? Expression => Action?.RenderContentOverride?.SyntaxString;

        protected override void OnEditedObjectSet() {
            base.OnEditedObjectSet();
            OnPropertyChanged(nameof(Expression));
        }

        protected virtual void Parse(string expression) {
            // The string is converted by ProcedureTemplate's explicit cast, and Parse itself
            // raises no Expression change.
            Action.RenderContentOverride = (ProcedureTemplate)expression;
            Keyboard.ClearFocus();
        }
    }
}
