/*
 * Wraps a CatalogItem for the UI, exposing its tags as VM_Tag objects, its URL, a sort weight and
 * a command that opens a Uri in the browser. Assigning Tags writes the tags back to the model, and
 * equality follows the wrapped CatalogItem.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Helpers;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RENDALOR.UI.ViewModels.Catalogs
{
    public class VM_CatalogItem : VM_InfoItem, IEquatable<VM_CatalogItem>, IEquatable<CatalogItem>, IFilterable<VM_Tag>
    {
        private ObservableCollection<VM_Tag> _tags;
        private CatalogItem _catalogItem;
        private double _sortingWeight;

        public VM_CatalogItem(CatalogItem item) : base(item)
        {
            // Assigned first, since the Tags setter below writes through CatalogItem.
            CatalogItem = item ?? throw new ArgumentNullException(nameof(item));
            // A null or empty model list yields an empty collection; the setter then replaces
            // CatalogItem.Tags with a list built from the wrappers.
            Tags = CatalogItem.Tags != null && CatalogItem.Tags.Count > 0 ? new ObservableCollection<VM_Tag>(CatalogItem.Tags.Select(t => new VM_Tag(t))) : new ObservableCollection<VM_Tag>();
            URL = CatalogItem.URL;
        }

        public ICommand ShowOnlineDocumentationCommand { get; } = new DelegateCommand<System.Uri>((System.Uri url) => { StringHelpers.OpenInBrowser(url.OriginalString); });

        public virtual CatalogItem CatalogItem
        {
            get => _catalogItem;
            protected set
            {
                if (!Equals(_catalogItem, value))
                {
                    _catalogItem = value;
                    OnPropertyChanged();
                }
            }
        }

        public virtual ObservableCollection<VM_Tag> Tags
        {
            get => _tags;
            // Only a new collection is pushed back to the model; adding to or removing from the
            // current one leaves CatalogItem.Tags unchanged.
            set
            {
                if (!Equals(_tags, value))
                {
                    _tags = value;
                    OnPropertyChanged();
                    //only keep assigned tags
                    CatalogItem.Tags = _tags.Select(t => t.Tag).ToList();
                }
            }
        }

        public System.Uri URL { get; }

        public virtual double SortingWeight
        {
            get => _sortingWeight;
            set
            {
                if (_sortingWeight != value)
                {
                    _sortingWeight = value;
                    OnPropertyChanged();
                }
            }
        }

        public virtual bool Filter(VM_Tag input)
        {
            // Null input gives false; membership relies on VM_Tag equality.
            return input != null && Tags?.Contains(input) == true;
        }

        public override bool Equals(object other)
        {
            return Equals(other as VM_CatalogItem);
        }

        /// <summary>
        /// Two wrappers are equal when object.Equals holds for their CatalogItem values.
        /// </summary>
        public bool Equals(VM_CatalogItem other)
        {
            return Equals(other?.CatalogItem);
        }

        public bool Equals(CatalogItem other)
        {
            return Equals(CatalogItem, other);
        }
    }
}
