/*
 * Extends a selector with settings for sub-objects and parent objects, alongside the filter and
 * limits that SelectorBase handles. The copy constructor rebuilds the same settings from another
 * instance by calling the main constructor.
 */
using System;
using System.Collections.Generic;

namespace RENDALOR.UI.Interactivity.Selections
{
    public abstract class HierarchicalSelectorBase : SelectorBase, ICloneable<ISelector>, IHierarchicalSelector
    {
        private bool _acceptSubObjects;

        protected HierarchicalSelectorBase(Func<object, bool> filter = null, int minimum = 0, int maximum = 0,
            string instructions = null, string description = null, string eligibleTypeNames = null,
            bool acceptsSubObjects = true, bool restrictedToSubObjects = false, Func<object,bool> parentFilter = null,
            HashSet<Guid> parentIdentities = null)
            : base(filter, minimum, maximum, instructions, description, eligibleTypeNames)
        {
            _acceptSubObjects = acceptsSubObjects;
            RestrictedToSubObjects = restrictedToSubObjects;
            // With no parent filter given, any non-null parent passes.
            ParentFilter = parentFilter ?? (o => o != null);
            ParentIdentities = parentIdentities;
        }

        /// <summary>
        /// Instructions are copied only when they were set explicitly, and null is passed
        /// otherwise. The parent identities HashSet is passed as the same instance, not as a copy,
        /// so the clone shares it with the original.
        /// </summary>
        protected HierarchicalSelectorBase(HierarchicalSelectorBase clonee) : this(clonee.Filter, clonee.Minimum, clonee.Maximum,
            clonee.HasExplicitInstructions ? clonee.Instructions : null, clonee.Description, clonee.EligibleTypeName, clonee.AcceptsSubObjects, 
            clonee.RestrictedToSubObjects, clonee.ParentFilter, clonee.ParentIdentities)
        {
        }


        public bool AcceptsSubObjects
        {
            get
            {
                // Being restricted to sub-objects implies accepting them, so this returns true
                // whatever the stored flag holds.
                if (RestrictedToSubObjects)
                {
                    return true;
                }

                return _acceptSubObjects;
            }
            set => _acceptSubObjects = value;
        }

        public bool RestrictedToSubObjects { get; }

        public HashSet<Guid> ParentIdentities { get; }

        public Func<object,bool> ParentFilter { get; }
    }
}
