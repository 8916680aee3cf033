/*
 * Holds a catalog item group identified by a Guid and builds its display title from the titles of
 * its items. UpdateTitle takes the first non-empty item title, then narrows the title to the
 * common root with each later item title, unless IsTitleExplicit is set. Equality goes by Id
 * alone, and a group also counts as equal to a bare Guid with the same value.
 */
using System;
using RENDALOR.Helpers;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    public class VM_CatalogItemGroup
        : VM_Base
        , IEquatable<Guid>
        , IEquatable<VM_CatalogItemGroup>
    {
        private string _alias;
        private bool _isTitleExplicit;

        public VM_CatalogItemGroup(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public string Title
        {
            get => _alias;
            internal set
            {
                if (!String.Equals(_alias, value, StringComparison.Ordinal))
                {
                    _alias = value;
                    OnPropertyChanged();
                }
            }
        }

        internal bool IsTitleExplicit
        {
            get => _isTitleExplicit;
            set
            {
                if (_isTitleExplicit != value)
                {
                    _isTitleExplicit = value;
                    OnPropertyChanged();
                }
            }
        }

        public override string ToString()
        {
            return Id.ToString();
        }

        /// <summary>
        /// Once the title is non-empty, empty item titles and explicit titles leave it unchanged.
        /// While the title is empty, the item title simply replaces it, even when that item title
        /// is null or empty.
        /// </summary>
        internal void UpdateTitle(string itemTitle)
        {
            if (!String.IsNullOrEmpty(Title))
            {
                if (!IsTitleExplicit && !String.IsNullOrEmpty(itemTitle))
                {
                    Title = StringHelpers.FindCommonRoot(new[] { Title, itemTitle });
                }
            }
            else
            {
                Title = itemTitle;
            }
        }

        public override bool Equals(object other)
        {
            return other is VM_CatalogItemGroup group
                ? Equals(group)
                : other is Guid id && Equals(id);
        }

        public bool Equals(VM_CatalogItemGroup other)
        {
            // other?.Id is a Guid?, which matches only the object overload. A null group boxes to
            // null and returns false, and a present Id comes back through the Guid overload.
            return Equals(other?.Id);
        }

        public bool Equals(Guid other)
        {
            // The static object.Equals treats two boxed Guids as equal when their values match.
            return Equals((object) Id, (object) other);
        }
    }
}
