/*
 * Base undo step; any Action converts implicitly into a DelegateEdit.
 */
using System;

namespace RENDALOR.History
{
    public abstract class Edit
    {
        public static implicit operator Edit(Action action) => new DelegateEdit(action);

        public abstract void Undo();
    }

}
