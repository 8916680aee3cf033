/*
 * Locates the V_Catalog inside its content once loaded and configures the catalog's view model. It
 * sorts the property filters by Index and sorts items by SortingWeight descending, then Provider
 * and Title. It also renames the provider and title columns and subscribes to collection events.
 * Each change to the hidden tags removes the property columns added last, lets a subclass pick
 * properties for the current tags, then appends one text column and one sort description per
 * property. A property filter is shown only while a grid column header equals its alias. Dispose
 * undoes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.UI.ViewModels.Catalogs;
using RENDALOR.UI.WPF.Helpers;
using RENDALOR.UI.WPF.ViewModels.Catalogs;
using System.Linq;
using System.ComponentModel;
using RENDALOR.UI.WPF.Converters;

namespace RENDALOR.UI.WPF.Views.Catalogs
{
    /// <summary>
    /// Wrapper class to encapsulate logic acting on the <see cref="V_Catalog"/> control.<br />
    /// Inherit from `UserControl` as a convenient way to centralize and clean up the XAML,
    /// even though this class shouldn't be expected to display content itself.
    /// </summary>
    public class V_CatalogWrapper : UserControl, IDisposable
    {
        protected static readonly string _properties             = "Properties";
        /// <summary>
        /// One shared instance that subclasses can use in their FilteredProperties entries.
        /// </summary>
        protected static readonly IValueConverter _measurementToStringConverter = new CVRT_MeasurementToString();
        /// <summary>
        /// Null converter, for entries whose bound value is displayed as is.
        /// </summary>
        protected static readonly IValueConverter _noConverter                   = default;

        /// <summary>
        /// Columns the grid holds before any property column is added; property i sits at column 3
        /// + i.
        /// </summary>
        private static int _defaultColumnCount = 3;

        // ---------
        // Properties.
        // ---------

        protected V_Catalog Catalog { get; set; }
        /// <summary>
        /// Null until a catalog is found; the direct cast throws if the DataContext is of another
        /// type.
        /// </summary>
        protected VM_Catalog CatalogViewModel => (VM_Catalog)Catalog?.DataContext;
        protected virtual string ProviderDisplayName => default;
        protected virtual string TitleDisplayName => default;
        /// <summary>
        /// Each entry becomes a column with that header, binding path and converter, plus an
        /// ascending sort on the path; null means no property columns.
        /// </summary>
        protected virtual (string displayName, string path, IValueConverter converter)[] FilteredProperties => default;

        // ---------
        // Construction.
        // ---------

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            // Removing before adding keeps repeated content changes before Loaded from subscribing
            // the handler more than once.
            this.Loaded -= OnLoaded;
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // One-shot: customization runs on the first Loaded only.
            this.Loaded -= OnLoaded;

            CustomizeCatalog();
        }

        private void CustomizeCatalog()
        {
            // Searches the visual tree only when no catalog was set beforehand.
            if (Catalog == null && VisualTreeHelpers.TryFindVisualChild(this, out V_Catalog catalog))
            {
                Catalog = catalog;
            }

            if (Catalog != null)
            {
                ICollectionView view = CatalogViewModel.PropertyFiltersView;
                // Cleared first so a repeated run does not stack duplicate sorts.
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription(nameof(VM_CatalogItemPropertyBase.Index), ListSortDirection.Ascending));
                CatalogViewModel.PropertyFilters.CollectionChanged -= OnPropertyFiltersCollectionChanged;
                CatalogViewModel.PropertyFilters.CollectionChanged += OnPropertyFiltersCollectionChanged;

                CatalogViewModel.SelectableContentView.SortDescriptions.Clear();
                // Example: items with weights 5 and 2 order 5 first; equal weights fall back to
                // Provider, then Title.
                CatalogViewModel.SelectableContentView.SortDescriptions.Add(new SortDescription(nameof(VM_ExtendedCatalogItem.SortingWeight), ListSortDirection.Descending));
                CatalogViewModel.SelectableContentView.SortDescriptions.Add(new SortDescription(nameof(VM_ExtendedCatalogItem.Provider), ListSortDirection.Ascending));
                CatalogViewModel.SelectableContentView.SortDescriptions.Add(new SortDescription(nameof(VM_ExtendedCatalogItem.Title), ListSortDirection.Ascending));
                // The built-in headers are kept unless a subclass supplies a name.
                if (!string.IsNullOrEmpty(ProviderDisplayName))
                {
                    Catalog.RenameColumn(1, ProviderDisplayName);
                }
                if (!string.IsNullOrEmpty(TitleDisplayName))
                {
                    Catalog.RenameColumn(2, TitleDisplayName);
                }

                view.Filter = IsFilterVisible;
                CatalogViewModel.HiddenTags.CollectionChanged -= OnCatalogHiddenTagsChanged;
                CatalogViewModel.HiddenTags.CollectionChanged += OnCatalogHiddenTagsChanged;

                // Called with default arguments to build the property columns for the tags already
                // hidden.
                OnCatalogHiddenTagsChanged(CatalogViewModel.HiddenTags, default);
            }
        }

        // ---------
        // Methods.
        // ---------

        private bool IsFilterVisible(object property)
        {
            // Throws InvalidCastException for items that are not VM_CatalogItemPropertyBase.
            return Catalog.DataGrid.Columns.Any(c => object.Equals(c.Header, ((VM_CatalogItemPropertyBase)property).Alias));
        }

        // ---------
        // Event handlers.
        // ---------

        private void OnCatalogHiddenTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unregister must run before SelectFilteredProperties, while FilteredProperties still
            // describes the columns added last.
            UnregisterFilteredProperties();
            SelectFilteredProperties(((System.Collections.ObjectModel.ObservableCollection<VM_Tag>)sender).Select(t => t.Tag).ToList());
            RegisterFilteredProperties();
        }

        /// <summary>
        /// Empty by default; subclasses update whatever FilteredProperties reads.
        /// </summary>
        protected virtual void SelectFilteredProperties(IList<Tag> tags)
        {
        }

        protected virtual void UnregisterFilteredProperties()
        {
            // Nothing is registered yet on the first call, when the grid holds only its built-in
            // columns.
            if (FilteredProperties != null && Catalog.DataGrid.Columns.Count > _defaultColumnCount)
            {
                // Goes from last to first so earlier indices stay valid. With 2 properties it
                // removes column 4, then column 3. The sort descriptions use the same index
                // because the three base sorts precede one sort per property.
                for (int i = FilteredProperties.Length - 1; i >= 0; i--)
                {
                    int columnIndex = _defaultColumnCount + i;
                    Catalog.RemoveColumn(columnIndex);
                    CatalogViewModel.SelectableContentView.SortDescriptions.RemoveAt(columnIndex);
                }
            }
        }

        protected virtual void RegisterFilteredProperties()
        {
            if (FilteredProperties != null)
            {
                var properties = FilteredProperties;
                // Appending in order keeps column 3 + i and sort description 3 + i paired for
                // Unregister.
                for (int i = 0; i < properties.Length; i++)
                {
                    var property = properties[i];
                    Catalog.AddTextColumn(property.displayName, property.path, property.converter);
                    CatalogViewModel.SelectableContentView.SortDescriptions.Add(new SortDescription(property.path, ListSortDirection.Ascending));
                }
                // Applied again after the columns change so the visible filters follow the new
                // headers.
                CatalogViewModel.PropertyFiltersView.Filter = IsFilterVisible;
            }
        }

        private void OnPropertyFiltersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled; removals, replacements and resets leave Index values
            // unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems?.Count > 0)
                {
                    foreach (var item in e.NewItems.OfType<VM_CatalogItemPropertyBase>())
                    {
                        var column = Catalog.DataGrid.Columns.FirstOrDefault(c => object.Equals(c.Header, item.Alias));
                        // Index becomes the matching column's position, or -1 when no header
                        // matches; the filters view sorts on it, so filters follow column order.
                        item.Index = column == null ? -1 : Catalog.DataGrid.Columns.IndexOf(column);
                    }
                }
            }
        }

        // ---------
        // IDisposable implementation.
        // ---------

        public void Dispose()
        {
            // Detaches both handlers attached in CustomizeCatalog and drops the catalog reference.
            CatalogViewModel.HiddenTags.CollectionChanged -= OnCatalogHiddenTagsChanged;
            CatalogViewModel.PropertyFilters.CollectionChanged -= OnPropertyFiltersCollectionChanged;
            Catalog = default;
        }
    }
}
