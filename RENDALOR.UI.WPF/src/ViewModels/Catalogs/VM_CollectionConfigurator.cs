#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

using RENDALOR.Helpers;
using RENDALOR.UI.Composition;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Runtime;

using Prism.Regions;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
   [DataContract]
   public class VM_CollectionConfigurator : VM_ConfiguratorBase, IDisposable, IRegionManagerAware
   {
   #region Fields/Constants

      private List<VM_ConfiguratorBase> _configurators;

      private int        _selectedIndex = -1;
      private IRegion    _region;
      private IExtendedRegionManager _extendedRegionManager;

   #endregion
   #region Construction

      public VM_CollectionConfigurator()
      {
         Configured = new ObservableCollection<object>();
      }

   #endregion
   #region Properties/Indexers/Events

      [Browsable(false)]
      public override bool IsInitialized => Items.Count.Equals(Configurators?.Count) && Configurators != null && Configurators.All(c => c == null || c.IsInitialized);

      [Browsable(false)]
      public override bool CanBeInitialized => Items.Count.Equals(Configurators?.Count) && Configurators != null && Configurators.All(c => c != null && c.CanBeInitialized);

      [Browsable(false)]
      public virtual bool IsConfigurationRequired => IsInitialized && Configurators.All(c => c == null) == false;

      [Browsable(false)]
      public override bool IsComplete => IsConfigurationRequired && Configurators.All(c => c == null || c.IsComplete);

      /// <summary>Holds the configuration instance(s) in the same order as the configured item(s)</summary>
      [DataMember(Order = 0), Browsable(false)]
      protected internal List<VM_ConfiguratorBase> Configurators
      {
         get => _configurators;
         set
         {
            _configurators = value;

            OnPropertyChanged(nameof(IsInitialized));
            OnPropertyChanged(nameof(CanBeInitialized));
            OnPropertyChanged(nameof(IsConfigurationRequired));
            OnPropertyChanged(nameof(IsComplete));
            OnPropertyChanged(nameof(Configurators));
         }
      }

      [Browsable(false)]
      public ObservableCollection<object> Items => Configured as ObservableCollection<object>;

      [Browsable(false), DataMember(Order = 1)]
      public int SelectedIndex
      {
         get => _selectedIndex;
         set
         {
            // No equality check: assigning the same index still re-runs OnSelectedIndexChanged and
            // re-binds the region view.
            _selectedIndex = value;
            OnPropertyChanged(nameof(SelectedItem));
            OnPropertyChanged(nameof(SelectedIndex));
            OnSelectedIndexChanged();
         }
      }

      [Browsable(false)]
      public object SelectedItem
      {
         get
         {
            // -- If index is valid.
            if (SelectedIndex > -1)
            {
               // Stay in bounds
               return Items.Count <= SelectedIndex ? null : Items.ElementAt(SelectedIndex);
            }

            return null;
         }
      }

      public IExtendedRegionManager RegionManager
      {
         get => _extendedRegionManager;
         set
         {
            if (Equals(_extendedRegionManager, value)) return;

            _extendedRegionManager = value;
            // Assigning a region manager re-resolves the configurator view for the current
            // selection.
            OnSelectedIndexChanged();

            OnPropertyChanged(nameof(RegionManager));
            OnPropertyChanged(nameof(SelectedIndex));
            OnPropertyChanged(nameof(SelectedItem));
         }
      }

      private IRegion Region
      {
         get => _region;
         set
         {
            if (Equals(_region, value)) return;

            _region = value;
            OnPropertyChanged(nameof(Region));
         }
      }

   #endregion
   #region Methods/Operators

      public override void Merge(VM_Base instance)
      {
         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), null, nameof(Merge));

         // -- Let the base merge the simple object properties.
         base.Merge(instance);
         var c = (VM_CollectionConfigurator)instance;

         // -- Prepare if never initialized.
         if (Configurators == null)
         {
            Configurators = new List<VM_ConfiguratorBase>();
         }

         // -- Merge the configurators
         for (var e = 0; e < Items.Count; e++)
         {
            // Pads the list with a null so Configurators stays index-aligned with Items; such
            // padded slots are not initialized.
            if (!(Configurators?.Count > e))
            {
               Configurators.Add(null);
               continue;
            }

            var configurator = Configurators[e];
            // The source instance may hold fewer configurators than there are items; missing
            // entries count as null and keep the local configurator.
            var item = c.Configurators != null && e < c.Configurators.Count ? c.Configurators[e] : null;

            if (item != null)
            {
               if (configurator != null)
               {
                  configurator.Merge(item);
               }
               else
               {
                  // Adopts the source's configurator instance itself rather than a copy.
                  configurator = item;
                  Configurators[e] = configurator;
               }
            }

            configurator?.Initialize(Items[e]);
         }
      }

      /// <inheritdoc />
      public override bool Initialize(object configured, bool invalidate = true)
      {
         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), null, nameof(Initialize));

         UpdateAllInstances(new List<object> { configured }, invalidate);
         // Only the first item is compared, so Initialize reports success when the single
         // configured object ended up at index 0.
         return Items[0].Equals(configured);
      }


      protected internal virtual void UpdateAllInstances(IList instances, bool invalidate = true)
      {
         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), invalidate ? "Invalidated" : $"Kept validation ({WasValidated})", nameof(UpdateAllInstances));

         // -- Invalidate the validation.
         if (invalidate)
         {
            WasValidated = false;
         }

         // -- Cache existing data.
         var oldItems = Items.ToList();
         var oldConfigurators = Configurators?.ToList();
         var oldSelected = SelectedItem;

         // -- Cache existing configuration, so we don't have to make the user to reconfigure for the existing objects.
         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), $"Caching references of {oldItems.Count} old items | {oldConfigurators?.Count ?? 0} old configurators", nameof(UpdateAllInstances));
         var references = new Dictionary<object, VM_ConfiguratorBase>();

         if (oldConfigurators != null)
         {
            foreach (var instance in instances)
            {
               var oldIndex = oldItems.IndexOf(instance);

               if (oldIndex <= -1) continue;

               // Keyed by the new instance, so an item present in both the old and new lists keeps
               // its configurator even when its position changes; an item listed twice maps once,
               // to its first old index.
               references[instance] = oldConfigurators[oldIndex];

               DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), $"Keeping the old configurator #{oldIndex} for {instance}", nameof(UpdateAllInstances));
            }
         }

         // -- Clear the configuration.
         Clear();

         // -- Populate the new views.
         foreach (var item in instances)
         {
            DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), $"Initializing configurator for {item}", nameof(UpdateAllInstances));

            Add(item);

            // -- Update the cached configurator if exists.
            if (references.TryGetValue(item, out var oldConf))
            {
               // -- Make sure the reference is pointing to this instance's configurator.
               Configurators[Items.Count - 1] = oldConf;
            }

            // oldConf stays null when no cached configurator existed, so new items keep a null
            // slot until selection resolves one.
            if (oldConf == null) continue;

            // -- Re-initialize, invalidating only if the configured item is different than the newly configured item.
            oldConf.Initialize(item, !Equals(oldConf.Configured, item));

            ((ChangeNotifyingObjectBase)oldConf).PropertyChanged -= OnSubConfiguratorChanged;
            ((ChangeNotifyingObjectBase)oldConf).PropertyChanged += OnSubConfiguratorChanged;
         }

         // -- Try to select the old element if selected.
         var index = Items.IndexOf(oldSelected);

         if (index > -1)
         {
            SelectedIndex = index;
         }

         // The log line runs before the recomputation below, so it shows the validation flag as it
         // stood after invalidation and re-population, not the final value.
         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), $"Initialized = {IsInitialized} | Configuration Required = {IsConfigurationRequired} | Was Validated = {WasValidated} | Is Complete = {string.Join(",", Configurators?.Select(c => c?.IsComplete.ToString()) ?? new List<string> { string.Empty })}", nameof(UpdateAllInstances));

         // Validation survives only when every item is initialized and either no item needs
         // configuration or the previous validation still holds and all sub-configurators are
         // complete; with invalidate true this is false whenever configuration is required.
         WasValidated = IsInitialized && (!IsConfigurationRequired || WasValidated && IsComplete);

         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), $"Was Validated = {WasValidated}", nameof(UpdateAllInstances));

         // -- Notify the validation.
         OnPropertyChanged(nameof(IsComplete));
      }

      /// <summary>Adds the object to the collection.</summary>
      /// <param name="object">The object to be added.</param>
      public virtual void Add(object @object)
      {
         if (@object == null) return;

         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), null, nameof(Add));

         // -- Add the object.
         Items.Add(@object);

         // -- Prepare if never initialized.
         if (Configurators == null)
         {
            Configurators = new List<VM_ConfiguratorBase>();
         }

         // -- Make sure the configurators and the items have the same number of objects.
         if (Configurators.Count < Items.Count)
         {
            // -- Join the configurators lists.
            Configurators.Add(null);
         }

         // -- Select the added element.
         SelectedIndex = Items.Count - 1;
      }

      /// <summary>Removes the specified object.</summary>
      /// <param name="object">The object.</param>
      public virtual VM_ConfiguratorBase Remove(object @object)
      {
         if (@object == null) return null;

         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), null, nameof(Remove));

         // -- Check for the index of the object to remove.
         var index = Items.IndexOf(@object);

         if (index <= -1)
         {
            return null;
         }

         // -- Get the configurator that will be removed.
         VM_ConfiguratorBase result = null;

         // -- Remove the configuration.
         if (Configurators != null)
         {
            result = Configurators[index];
            Configurators.RemoveAt(index);
         }

         Items.RemoveAt(index);

         // -- Remove the existing configurator view, if exists.
         if (result != null && Region != null)
         {
            // Finds the view bound to the removed configurator; views with a null DataContext
            // would throw here.
            var oldView = Region.Views.OfType<FrameworkElement>().FirstOrDefault(v => v.DataContext.Equals(result));

            if (oldView != null)
            {
               Region.Remove(oldView);
            }
         }

         return result;
      }

      public void Clear()
      {
         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), null, nameof(Clear));

         // Deselecting first prevents the region from reacting to items while they are removed.
         SelectedIndex = -1;

         if (Items.Count <= 0) return;

         // -- Loop through all the items on the configured list and remove them.
         foreach (var item in Items.ToList())
         {
            Remove(item);
         }
      }


      private void OnSelectedIndexChanged()
      {
         DebugHelpers.WriteLine(typeof(VM_CollectionConfigurator), SelectedIndex.ToString(), nameof(OnSelectedIndexChanged));

         // A configurator is taken only when the selected index has a slot and points at an
         // existing item; otherwise a view is resolved from the register below.
         var configurator = Configurators?.Count > 0 && Configurators.Count > SelectedIndex && SelectedItem != null ? Configurators[SelectedIndex] : null;
         var selectedRegion = RegionManager?.GetRegion("Configurator") as Region;

         if (selectedRegion == null || SelectedItem == null) return;

         Region = selectedRegion;

         // -- Check for an already displayed view...
         var oldView = selectedRegion.ActiveViews.FirstOrDefault() as FrameworkElement;
         var hasConfigurator = configurator != null;

         // -- Resolve the region view, unless the configurator is already displayed.
         if ((oldView == null || !hasConfigurator || !Equals(oldView.DataContext, configurator)) && UIClient.ConfiguratorRegister.TryGetViewAlias(SelectedItem.GetType(), out var viewRegister))
         {
            // Other views are snapshotted so that, after RemoveAll and navigation, they can be
            // re-added and remain findable by Remove.
            var oldViews = selectedRegion.Views.ToList();

            // -- Remove all existing views...
            selectedRegion.RemoveAll();
            selectedRegion.RequestNavigate(viewRegister);

            // -- Since there will be only one view, get it from the active views...
            oldView = selectedRegion.ActiveViews.First() as FrameworkElement;

            foreach (var view in oldViews)
            {
               selectedRegion.Add(view);
            }

            // -- Find the right view model to use for the view...
            if (UIClient.ShellService.ViewModelRegister.TryGetValue(oldView, out var oldViewModel) && oldViewModel is VM_ConfiguratorBase previousConfigurator)
            {
               if (hasConfigurator)
               {
                  // A configurator built earlier for this item has its state merged into the
                  // view's own view model, which then replaces it in the list.
                  previousConfigurator.Merge(configurator);
               }

               // -- Replace the configurator with the previous one, if existing.
               configurator = previousConfigurator;

               // -- Attempt to initialize the configurator...
               if (configurator.Initialize(SelectedItem) == false && configurator.CanBeInitialized == false)
               {
                  selectedRegion.Remove(oldView);
                  configurator = null;
               }
            }
         }

         if (configurator != null)
         {
            // -- Remove the event first to avoid excessive refreshing...
            ((ChangeNotifyingObjectBase)configurator).PropertyChanged -= OnSubConfiguratorChanged;
         }

         // Writes into the slot for SelectedIndex; Configurators is non-null here only if Add or
         // Merge created it earlier.
         Configurators[SelectedIndex] = configurator;

         if (configurator == null) return;

         ((ChangeNotifyingObjectBase)configurator).PropertyChanged += OnSubConfiguratorChanged;

         if (oldView == null) return;

         oldView.DataContext = configurator;

         // -- Make sure the footer is not visible, since it would fill up the space of the view...
         configurator.ShowFooter = false;
      }

      private void OnSubConfiguratorChanged(object sender, PropertyChangedEventArgs e)
      {
         // Relay the notification.
         if (string.Equals(e.PropertyName, nameof(IsComplete)))
         {
            OnPropertyChanged(nameof(IsComplete));
         }
      }

      /// <inheritdoc />
      public override void ValidateConfiguration()
      {
         foreach (var c in Configurators)
         {
            c?.ValidateConfiguration();
         }

         base.ValidateConfiguration();
      }

   #endregion

   #region IDisposable

      public void Dispose()
      {
         // -- Unsubscribe all events...
         if (Configurators == null) return;

         // Only detaches this object's handler; the sub-configurators themselves are not disposed.
         using (var configurator = Configurators.Where(c => c != null).GetEnumerator())
         {
            while (configurator.MoveNext())
            {
               ((ChangeNotifyingObjectBase)configurator.Current).PropertyChanged -= OnSubConfiguratorChanged;
            }
         }
      }

   #endregion
   }
}
