/*
 * Tag view model that adds filtering and grouping data to the InfoItem wrapper. The constructor
 * extends the description with synonyms and reads the tag's alias to mark the tag as a group (the
 * alias carries a GUID) or as a group alias (the alias carries a name). Group tags, group aliases
 * and type tags get their visibility locked to hidden. Equality and hashing go through the wrapped
 * Tag, so view models of the same tag can be matched against each other, against a Tag or against
 * a string.
 */
#region Using Directives

using System;
using System.Linq;

using RENDALOR.Catalogs.Items.Attributes.Tags;

#endregion

namespace RENDALOR.UI.ViewModels.Catalogs {
    public class VM_Tag : VM_InfoItem, IEquatable<VM_Tag>, IEquatable<string>, IEquatable<Tag> {

        private string _title;
        private Tag tag;

        private bool _isVisible = false;
        private double sortingWeight;

        public VM_Tag(Tag tag) : base(tag) {
            // The field must be set before the Tag property is read below; by this point the base
            // constructor has already set Title and Description.
            this.tag = tag;
            Description = tag.Description;
            if(Tag.Synonyms.Count > 1) {
                // For example, the synonyms dark_fantasy and grimdark append a new line reading
                // "Synonyms: dark fantasy, grimdark."; with a single synonym nothing is appended.
                Description += "\nSynonyms: " + String.Join(", ", Tag.Synonyms).Replace("_", " ") + ".";
            }
            // This test comes before the plain group prefix because groupalias also starts with
            // group. For example, GroupAlias_Main_Colors becomes MAIN COLORS.
            if (tag.Identity.Alias.StartsWith("groupalias", StringComparison.InvariantCultureIgnoreCase)) {
                //extract the alias of the tag group from the tag's own alias.
                string alias = tag.Identity.Alias.ToLowerInvariant().Replace("groupalias_", "").Replace('_', ' ');
                if (!(string.IsNullOrWhiteSpace(alias))) {
                    GroupAlias = alias.ToUpperInvariant();
                    IsGroupAlias = true;
                }
            }
            else if (tag.Identity.Alias.StartsWith("group", StringComparison.InvariantCultureIgnoreCase)) {
                //extract the id of the tag group from the tag's own alias.
                string encoded_guid = tag.Identity.Alias.ToLowerInvariant().Replace("group_", "").Replace('_', '-');
                Guid gID;
                // An alias that doesn't parse as a GUID leaves IsGroup false and GroupId empty.
                if (!(string.IsNullOrWhiteSpace(encoded_guid)) && Guid.TryParse(encoded_guid, out gID)) {
                    GroupId = gID;
                    IsGroup = true;
                }
            }
            IsVisibilityLocked = (this.tag is TypeTag) || IsGroup || IsGroupAlias;
            // Locked tags stay hidden for good, because the IsVisible setter refuses any change
            // once IsVisibilityLocked is true.
            IsVisible = !IsVisibilityLocked;
        }

        public override string Title {
            get {
                // The stored value keeps its underscores; they become spaces only when read.
                return _title.Replace("_", " ");
            }
            set {
                if (string.Equals(_title, value, StringComparison.Ordinal)) {
                    return;
                }

                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public Tag Tag {
            get {
                return tag;
            }
            set {
                if (object.Equals(tag, value)) {
                    return;
                }

                tag = value;
                OnPropertyChanged("Tag");
            }
        }

        public bool IsVisible {
            get {
                return _isVisible;
            }
            set {
                if (_isVisible == value) {
                    return;
                }
                if (IsVisibilityLocked) {
                    return;
                }
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public bool IsVisibilityLocked { get; }

        public double SortingWeight {
            get {
                return sortingWeight;
            }
            set {
                if(sortingWeight == value) {
                    return;
                }
                sortingWeight = value;
                OnPropertyChanged("SortingWeight");
            }
        }

        public bool IsGroup { get; }

        public bool IsGroupAlias { get; }

        public Guid GroupId { get; }

        public string GroupAlias { get; }

        public bool Equals(VM_Tag other) {
            return Equals((other?.Item) as Tag);
        }

        public bool Equals(Tag other) {
            return object.Equals(Tag, other);
        }

        public bool Equals(string other) {
            return ((Tag)Item).Equals(other);
        }

        public override int GetHashCode() {
            return Tag.Id.GetHashCode();
        }
    }
}
