/*
 * Groups the configurator's capabilities under one category name and exposes them to WPF as a
 * sorted view. The capability set stays empty until Refresh runs. Refresh filters the
 * configurator's capabilities by this category, swaps in a new set, and builds a default
 * collection view over it, sorted ascending on Order. Replacing the set raises change notices for
 * both the set and the derived RequiresImplementationSelection flag. Categories compare equal by
 * name alone, and a fixed table of known names gives each category its display position.
 */
using RENDALOR.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
	public sealed class VM_ControllerCapabilityCategory : VM_Base, IEquatable<VM_ControllerCapabilityCategory>
	{
        #region Private Fields

        private HashSet<VM_ControllerCapability> capabilities;
        private ICollectionView sortedCapabilities;

        #endregion Private Fields

        #region Constructors

        public VM_ControllerCapabilityCategory(VM_ControllerConfigurator controllerConfigurator, String name)
        {
            ControllerConfigurator = controllerConfigurator;
            Name = name;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Recomputed on every read from the name table in GetCategoryOrder rather than stored.
        /// </summary>
        public Int32 Order => GetCategoryOrder(this);

        public String Name
        {
            get;
        }

        public Boolean RequiresImplementationSelection
        {
            get
            {
                // Before the first Refresh assigns a set, the category reports that no selection
                // is needed.
                if (Capabilities is null)
                    return false;

                return Capabilities.Any(c => c.HasMultipleImplementations);
            }
        }

        #endregion Public Properties

        #region Private Properties

        private VM_ControllerConfigurator ControllerConfigurator
        {
            get;
        }

        private HashSet<VM_ControllerCapability> Capabilities
        {
            get => capabilities;
            set
            {
                if (Equals(capabilities, value))
                    return;

                capabilities = value;
                // The flag is derived from the set, so bindings on it must be notified whenever
                // the set is replaced, not only when Capabilities itself changes.
                OnPropertyChanged(nameof(RequiresImplementationSelection));
                OnPropertyChanged(nameof(Capabilities));
            }
        }

        public ICollectionView SortedCapabilities
        {
            get => sortedCapabilities;
            private set
            {
                if (Equals(sortedCapabilities, value))
                    return;

                sortedCapabilities = value;
                OnPropertyChanged(nameof(SortedCapabilities));
            }
        }

        #endregion Private Properties

        #region Public Methods

        public override String ToString()
            => Name;

        #endregion Public Methods

        #region Internal Methods

        internal void Refresh()
        {
            var newCapabilities = new HashSet<VM_ControllerCapability>();

            // Category matching here ignores case, unlike Equals, which compares names exactly;
            // the HashSet also drops any duplicate entries.
            foreach (var capability in ControllerConfigurator.Capabilities.Values.Where(c => String.Equals(Name, c.Capability.Attribute.Category, StringComparison.InvariantCultureIgnoreCase)))
                newCapabilities.Add(capability);

            Capabilities = newCapabilities;
            // The view wraps the set just assigned, so the sort description added next applies to
            // this view of the current capabilities.
            SortedCapabilities = CollectionViewSource.GetDefaultView(Capabilities);
            SortedCapabilities.SortDescriptions.Add(new SortDescription(nameof(VM_ControllerCapabilityCategory.Order), ListSortDirection.Ascending));
        }

        #endregion Internal Methods

        #region IEquatable<VM_ControllerCapabilityCategory> Implementation

        public override Boolean Equals(Object other)
            => Equals(other as VM_ControllerCapabilityCategory);

        public Boolean Equals(VM_ControllerCapabilityCategory other)
        {
            // A null argument, or an object that is not a category passed through Equals(Object),
            // is never equal.
            if (other is object)
                return String.Equals(Name, other.Name);

            return false;
        }

        #endregion IEquatable<VM_ControllerCapabilityCategory> Implementation

        #region Private Methods

        private static int GetCategoryOrder(VM_ControllerCapabilityCategory category)
        {
            // The switch is case-sensitive: "Programs" gets 0 but "programs" falls to the default,
            // so any unlisted or differently cased name returns 666 and sorts after the six known
            // categories.
            switch (category.Name)
            {
                case "Programs":
                    return 0;
                case "Live Link":
                    return 1;
                case "Events":
                    return 2;
                case "Messaging":
                    return 3;
                case "Files":
                    return 4;
                case "Signals":
                    return 5;
                default:
                    return 666;
            }
        }

        #endregion Private Methods
    }
}
