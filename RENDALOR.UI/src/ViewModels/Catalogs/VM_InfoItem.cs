/*
 * Bindable wrapper around an InfoItem. The constructor copies the item's title, description and
 * illustration path into properties that raise change notifications, while Item keeps the source
 * for ToString and for subclasses.
 */
#region Using Directives

using System;

using RENDALOR.Catalogs;

#endregion

namespace RENDALOR.UI.ViewModels.Catalogs {
    public class VM_InfoItem : VM_Base {

        private string title;
        private string description;
        private string illustrationPath;

        public VM_InfoItem(InfoItem infoItem) {
            Item = infoItem;

            // IllustrationPath stays null when the item has none; otherwise the path's original
            // string form is stored.
            if (Item.IllustrationPath != null) {
                IllustrationPath = Item.IllustrationPath.OriginalString;
            }

            // Title is virtual and is set here, so a subclass override such as the one in VM_Tag
            // already runs during this constructor.
            Title = Item.Title;
            Description = Item.Description;
        }

        public virtual InfoItem Item { get; }

        public virtual string Title {
            get {
                return title;
            }
            set {
                // The comparison is ordinal, so a value that differs only in case still counts as
                // a change and is announced.
                if (string.Equals(title, value, StringComparison.Ordinal)) {
                    return;
                }

                title = value;
                OnPropertyChanged("Title");
            }
        }

        public virtual string Description {
            get {
                return description;
            }
            set {
                if (string.Equals(description, value, StringComparison.Ordinal)) {
                    return;
                }

                description = value;
                OnPropertyChanged("Description");
            }
        }

        public virtual string IllustrationPath {
            get {
                return illustrationPath;
            }
            set {
                if (string.Equals(illustrationPath, value, StringComparison.Ordinal)) {
                    return;
                }

                illustrationPath = value;
                OnPropertyChanged("IllustrationPath");
            }
        }

        public override string ToString() {
            return Item.ToString();
        }
    }
}
