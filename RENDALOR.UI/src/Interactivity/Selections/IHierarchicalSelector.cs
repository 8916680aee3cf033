/*
 * Declares a selector that can also pick sub-objects and can be limited to them, with the allowed
 * parents given by their identities and by a filter.
 */
using System;
using System.Collections.Generic;

namespace RENDALOR.UI.Interactivity.Selections
{
    public interface IHierarchicalSelector : ISelector
    {
        bool AcceptsSubObjects { get; }
        bool RestrictedToSubObjects { get; }
        HashSet<Guid> ParentIdentities { get; }
        Func<object, bool> ParentFilter { get; }
    }
}
