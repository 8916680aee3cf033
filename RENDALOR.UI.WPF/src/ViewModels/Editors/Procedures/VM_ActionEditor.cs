/*
 * View models for editing procedure actions. The base class casts the edited object to an Action
 * whenever one is set, and raises change notification only when the reference differs. The generic
 * subclasses narrow it to one action type, and the two-parameter form exposes that action's
 * settings.
 */
using RENDALOR.UI.ViewModels;
using System.ComponentModel;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures
{
    public class VM_ActionEditor : VM_EditorBase
    {
        private Action _action;

        [Browsable(false)]
        public Action Action
        {
            get { return _action; }
            protected set
            {
                if (!Equals(_action, value))
                {
                    _action = value;
                    OnPropertyChanged();
                }
            }
        }

        protected override void OnEditedObjectSet()
        {
            // An edited object that is not an Action leaves Action null instead of throwing.
            Action = EditedObject as Action;
        }
    }

    /// <summary>
    /// Editor of one type of action that has no settings of its own.
    /// </summary>
    public class VM_ActionEditor<TAction> : VM_ActionEditor
        where TAction : Action
    {
    }

    public abstract class VM_ActionEditor<TAction, TSettings> : VM_ActionEditor
        where TAction : class, IAction<TSettings> where TSettings : SettingsBase
    {
        [Browsable(false)]
        public virtual TSettings Settings => (Action as TAction)?.Settings;

        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();
            // Settings is computed from Action, so it is announced only after the base call has
            // updated Action.
            OnPropertyChanged(nameof(Settings));
        }
    }
}
