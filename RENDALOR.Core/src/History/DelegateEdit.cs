/*
 * Holds an undo delegate and runs it when the edit is undone.
 */
using System;

namespace RENDALOR.History
{
    public class DelegateEdit : Edit
    {
        public DelegateEdit(Action undoAction)
        {
            Action = undoAction;
        }
        public Action Action { get; }
        public override void Undo()
        {
            Action.Invoke();
        }
    }

}
