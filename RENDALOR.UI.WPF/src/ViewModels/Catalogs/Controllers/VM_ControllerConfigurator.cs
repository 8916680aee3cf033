/*
 * Lets a user choose a software version range for a controller and the implementations
 * (subsystems) serving its capabilities, and reports whether that choice is complete. Initialize
 * turns the system's known versions for the controller type into back-to-back version ranges and
 * picks one. Each assignment of SelectedVersion, once Configured is set, runs OnVersionChanged,
 * which rebuilds capabilities and categories while keeping earlier choices. RefreshConfigurators
 * then derives SelectedSubsystems from the enabled capabilities. Handlers on capabilities re-run
 * that derivation, handlers on subsystem configurators re-raise IsComplete, and Dispose detaches
 * both.
 */
using RENDALOR.Catalogs;
using RENDALOR.Control.Subsystems;
using RENDALOR.UI.ViewModels;
using Newtonsoft.Json;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Data;
using Version = RENDALOR.Catalogs.Version;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
	/// <summary>
	/// View model for editing the configuration of a controller.
	/// </summary>
	[DataContract]
	public class VM_ControllerConfigurator : VM_ConfiguratorBase, IDisposable
	{
		#region Properties

		/// <summary>
		/// Backing collection of versions applied to the selected controller.
		/// </summary>
		protected ObservableCollection<VersionRange> _versions;

		/// <summary>
		/// Flag determining whether industrial control software is in "initializable" mode.
		/// </summary>
		private bool _isInitializable = true;

		/// <summary>
		/// Backing field for <see cref="SelectedVersionRange"/>.
		/// </summary>
		private VersionRange _selectedVersionRange;

		/// <summary>
		/// Backing field for <see cref="SelectedVersion"/>.
		/// </summary>
		/// <seealso cref="SelectedVersion"/>
		private Version _selectedVersion;

		/// <summary>
		/// Collection of known controller capability categories installed on the user system.
		/// </summary>
		private Dictionary<string, VM_ControllerCapabilityCategory> _categories;

		/// <summary>
		/// The set of capabilities associated with the selected controller.
		/// </summary>
		private Dictionary<ControllerCapability, VM_ControllerCapability> _capabilities;

		/// <summary>
		/// Sorted view of the capability categories, for binding in UI elements.
		/// </summary>
		private ICollectionView _sortedCategories;

		/// <summary>
		/// The set of subsystems selected to be instantiated/used by the selected controller.
		/// </summary>
		private ObservableCollection<VM_ControllerCapabilityImplementation> _selectedSubsystems;

		/// <summary>
		/// A dictionary of selectable implementations of controller subsystems, keyed by their implementation.
		/// </summary>
		internal Dictionary<ControllerCapabilityImplementation, VM_ControllerCapabilityImplementation> Implementations { get; }

		/// <summary>
		/// Range of compatible versions of software for controlling the selected controller.
		/// </summary>
		public ObservableCollection<VersionRange> Versions
		{
			get => _versions;
			private set
			{
				if (!Equals(_versions, value))
				{
					_versions = value;
					OnPropertyChanged(nameof(Versions));
				}
			}
		}

		public bool HasEditableSubsystems
		{
			get {
				// A null subsystem collection yields true through the null-coalescing fallback, an
				// empty one yields false, and otherwise the result is true if at least one
				// subsystem has a configurator.
				return SelectedSubsystems?.Any(c => c.Configurator != null) ?? true;
			}
		}

		/// <summary>
		/// The range of controller software versions currently selected by the user.
		/// </summary>
		public VersionRange SelectedVersionRange
		{
			get => _selectedVersionRange;
			set
			{
				if (!Equals(_selectedVersionRange, value))
				{
					_selectedVersionRange = value;
					// Completeness depends on a range being selected, so it is re-raised before
					// the version follows the range.
					OnPropertyChanged(nameof(IsComplete));
					OnPropertyChanged(nameof(SelectedVersionRange));
					// The version is always the range's lower bound, e.g. the range [2.0, 3.0)
					// selects 2.0; a null range gives a null version.
					SelectedVersion = (Version)_selectedVersionRange?.MinVersion;
				}
			}
		}

		/// <summary>
		/// The specific version of controlling software configured to interface with the associated controller.
		/// This property represents the minimum version of the selected <see cref="SelectedVersionRange"/>.
		/// </summary>
		[DataMember(Order = 2)]
		public Version SelectedVersion
		{
			get => _selectedVersion;
			set
			{
				// There is no equality check, so every assignment, even of the same version,
				// raises the notification and may rebuild capabilities.
				_selectedVersion = value;
				OnPropertyChanged(nameof(SelectedVersion));

				// During JSON construction Configured is still null, so only the value is stored
				// and the rebuild waits for Initialize.
				if (Configured != null)
				{
					OnVersionChanged();
				}
			}
		}

		/// <summary>
		/// Collection of known controller capability categories installed on the user system.
		/// </summary>
		protected internal Dictionary<string, VM_ControllerCapabilityCategory> Categories
		{
			get => _categories;
			protected set
			{
				if (!Equals(_categories, value))
				{
					_categories = value;
					OnPropertyChanged(nameof(Categories));
					// The view is taken over the new dictionary's values and sorted by each
					// category's Order ascending, so SortedCategories changes whenever Categories
					// is replaced.
					SortedCategories = CollectionViewSource.GetDefaultView(_categories.Values);
					SortedCategories.SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
				}
			}
		}

		/// <summary>
		/// Sorted collection of controller capability categories, for binding in UI elements.
		/// </summary>
		public ICollectionView SortedCategories
		{
			get => _sortedCategories;
			private set
			{
				if (!Equals(_sortedCategories, value))
				{
					_sortedCategories = value;
					OnPropertyChanged(nameof(SortedCategories));
				}
			}
		}

		/// <summary>
		/// Dictionary of capabilities associated with the selected controller; keys are corresponding instances of ControllerCapability derivations.
		/// </summary>
		internal Dictionary<ControllerCapability, VM_ControllerCapability> Capabilities
		{
			get => _capabilities;
			private set
			{
				if (!Equals(_capabilities, value))
				{
					_capabilities = value;
					OnPropertyChanged(nameof(Capabilities));
					// SerializableCapabilities is computed from Capabilities, so its notification
					// must follow.
					OnPropertyChanged(nameof(SerializableCapabilities));
				}
			}
		}

		/// <summary>
		/// Set of capabilities that can be used for serialization purposes.
		/// </summary>
		[DataMember(Order = 0)]
		protected internal HashSet<VM_ControllerCapability> SerializableCapabilities
		{
			// A new set is built on each read, so changing the returned set does not touch
			// Capabilities; with no capabilities an empty set is returned.
			get => Capabilities != null ? new HashSet<VM_ControllerCapability>(Capabilities.Values) : new HashSet<VM_ControllerCapability>();
			set
			{
				// Because the getter always returns a new set and HashSet compares by reference,
				// the body runs on every assignment.
				if (!Equals(SerializableCapabilities, value))
				{
					if (Capabilities != null)
					{
						// Old capabilities are unhooked first so that replaced instances no longer
						// trigger RefreshConfigurators.
						foreach (VM_ControllerCapability capability in Capabilities.Values)
							capability.PropertyChanged -= OnCapabilityChanged;
					}
					if (value == null)
						Capabilities = null;
					else
					{
						// An existing dictionary is cleared and refilled in place, which raises no
						// Capabilities notification; capabilities sharing a key leave only the
						// last one in the dictionary.
						if (Capabilities == null)
							Capabilities = new Dictionary<ControllerCapability, VM_ControllerCapability>();
						else
							Capabilities.Clear();
						foreach (VM_ControllerCapability capability in value)
						{
							Capabilities[capability.Capability] = capability;
							capability.PropertyChanged += OnCapabilityChanged;
						}
					}

					OnPropertyChanged(nameof(SerializableCapabilities));
				}
			}
		}

		/// <summary>
		/// The set of subsystems selected to be instantiated/used by the selected controller.
		/// </summary>
		[DataMember(Order = 1)]
		public ObservableCollection<VM_ControllerCapabilityImplementation> SelectedSubsystems
		{
			get => _selectedSubsystems;
			protected set
			{
				if (!Equals(_selectedSubsystems, value))
				{
					if (_selectedSubsystems != null)
					{
						// Every old configurator is unhooked here; the ones kept are hooked again
						// in the loop below.
						foreach (VM_ControllerCapabilityImplementation subsystem in _selectedSubsystems.Where(s => s?.Configurator != null))
							subsystem.Configurator.PropertyChanged -= OnSubsystemConfigurationChanged;
					}

					if (value == null)
					{
						_selectedSubsystems = null;
						OnPropertyChanged(nameof(SelectedSubsystems));
					}
					else
					{
						// Records every subsystem present in the new value, so that old entries
						// missing from it can be pruned afterwards.
						HashSet<VM_ControllerCapabilityImplementation> allSubsystems = new HashSet<VM_ControllerCapabilityImplementation>();

						foreach (VM_ControllerCapabilityImplementation subsystem in value)
						{
							// The collection is created only when the first item arrives, so an
							// empty value leaves a null collection null.
							if (_selectedSubsystems == null)
							{
								_selectedSubsystems = new ObservableCollection<VM_ControllerCapabilityImplementation>();
								OnPropertyChanged(nameof(SelectedSubsystems));
							}

							List<Type> mappedCapabilities = GetMappedCapabilities(subsystem.Implementation);

							// An equal instance already in the collection is reused, keeping its
							// configurator state, and is re-initialized with the current
							// controller and the capability types now mapped to its
							// implementation.
							VM_ControllerCapabilityImplementation existingSubsystem = _selectedSubsystems?.FirstOrDefault(s => Equals(s, subsystem));
							VM_ControllerCapabilityImplementation selectedSubsystem = existingSubsystem ?? subsystem;
							selectedSubsystem.InitializeSubsystemConfigurator((RENDALOR.Control.IController)Configured, mappedCapabilities);

							if (selectedSubsystem.Configurator != null)
							{
								// Removing before adding leaves exactly one subscription even if
								// this configurator was already hooked.
								selectedSubsystem.Configurator.PropertyChanged -= OnSubsystemConfigurationChanged;
								selectedSubsystem.Configurator.PropertyChanged += OnSubsystemConfigurationChanged;
							}

							// New subsystems are appended, and retained ones keep their position.
							if (existingSubsystem == null)
								_selectedSubsystems.Add(selectedSubsystem);
							allSubsystems.Add(selectedSubsystem);
						}

						// Example: current {A, B}, value {B, C}: B is reused and C appended,
						// giving {A, B, C}, then A is removed, leaving {B, C}.
						List<VM_ControllerCapabilityImplementation> removedSubsystems = _selectedSubsystems?.Where(s => !allSubsystems.Contains(s)).ToList();

						if (removedSubsystems != null)
						{
							foreach (VM_ControllerCapabilityImplementation subsystem in removedSubsystems)
								_selectedSubsystems.Remove(subsystem);
						}
					}

					OnPropertyChanged(nameof(IsComplete));
					OnPropertyChanged(nameof(HasEditableSubsystems));
				}
			}
		}

		public override bool IsComplete
		{
			get {
				// While initializable, an empty subsystem collection counts as complete, and a
				// subsystem without a configurator needs no further input.
				if (_isInitializable)
				{
					return SelectedVersionRange != null && SelectedSubsystems != null && SelectedSubsystems.All(s => s.Configurator == null || s.Configurator.IsComplete);
				}
				return true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Order matters: capabilities are restored first so that GetMappedCapabilities can find
		/// them while subsystems are set, and the saved version becomes an open-ended range
		/// starting at it, the same form as the newest range built in Initialize.
		/// </summary>
		[JsonConstructor]
		protected VM_ControllerConfigurator(bool wasValidated, HashSet<VM_ControllerCapability> serializableCapabilities, ObservableCollection<VM_ControllerCapabilityImplementation> selectedSubsystems, Version selectedVersion) : base()
		{
			WasValidated = wasValidated;
			SerializableCapabilities = serializableCapabilities;
			SelectedSubsystems = selectedSubsystems;
			SelectedVersionRange = new VersionRange((NuGetVersion)selectedVersion);
		}

		public VM_ControllerConfigurator() : base()
		{ }

		/// <summary>
		/// Returns false when the base rejects the object; otherwise returns whether a version
		/// range ended up selected.
		/// </summary>
		public override bool Initialize(object configured, bool invalidate = true)
		{
			if (!base.Initialize(configured, invalidate))
				return false;

			Version[] versions;
			if (RENDALOR.Runtime.Client.Instance.ControllerConfigurationManager.TryGetSystemVersions(Configured.GetType(), out versions))
			{
				// Consecutive versions become half-open ranges, e.g. 1.0, 2.0, 3.0 give [1.0,
				// 2.0), [2.0, 3.0) and an open range from 3.0.
				List<VersionRange> ranges = new List<VersionRange>(versions.Length);
				Version minVersion = versions[0];
				for (int i = 1; i < versions.Length; ++i)
				{
					Version newMinVersion = versions[i];
					ranges.Add(new VersionRange((NuGetVersion)minVersion, true, (NuGetVersion)newMinVersion, false));
					minVersion = newMinVersion;
				}
				ranges.Add(new VersionRange((NuGetVersion)minVersion));

				// The field is set directly, so Versions raises a single notification after the
				// selection below.
				_versions = new ObservableCollection<VersionRange>(ranges);
			}
			else
			{
				_versions = new ObservableCollection<VersionRange>();
				// With no known versions the list stays empty, no range can be selected, and
				// IsInitialized ends up false.
				CanBeInitialized = false;
			}

			// A restored range that matches a known range only needs a rebuild; with no version
			// the newest range is chosen; otherwise the range containing the saved version is
			// chosen, falling back to the newest.
			if (SelectedVersionRange != null && Versions.Contains(SelectedVersionRange))
				OnVersionChanged();
			else if (SelectedVersion == null)
				SelectedVersionRange = Versions.LastOrDefault();
			else
				SelectedVersionRange = Versions.FirstOrDefault(r => r.Satisfies((NuGetVersion)SelectedVersion)) ?? Versions.LastOrDefault();

			OnPropertyChanged(nameof(Versions));
			IsInitialized = SelectedVersionRange != null;
			return IsInitialized;
		}

		/// <summary>
		/// Builds new capability view models for the controller type and SelectedVersion, and
		/// carries over the enabled flag and, when still offered, the chosen implementation from
		/// the previous capability with the same key; Merge applies only when that earlier instance
		/// has no ControllerConfigurator.
		/// </summary>
		internal void OnVersionChanged()
		{
			List<ControllerCapability> capabilities = RENDALOR.Runtime.Client.Instance.ControllerConfigurationManager.GetCompatibleSubsystems(Configured.GetType(), SelectedVersion);
			Dictionary<string, VM_ControllerCapabilityCategory> categories = new Dictionary<string, VM_ControllerCapabilityCategory>();
			HashSet<VM_ControllerCapability> serializableCapabilities = new HashSet<VM_ControllerCapability>();

			foreach (ControllerCapability capability in capabilities)
			{
				VM_ControllerCapability subsystem = new VM_ControllerCapability(this, capability);

				if (Capabilities != null && Capabilities.TryGetValue(capability, out VM_ControllerCapability oldCapability))
				{
					if (oldCapability.ControllerConfigurator == null)
						subsystem.Merge(oldCapability);
					subsystem.IsEnabled = oldCapability.IsEnabled;

					if (oldCapability.SelectedImplementation != null && subsystem.Implementations.Contains(oldCapability.SelectedImplementation))
						subsystem.SelectedImplementation = oldCapability.SelectedImplementation;
				}

				serializableCapabilities.Add(subsystem);

				// Categories are keyed by the capability attribute's Category name, so there is
				// one category per distinct name.
				if (!categories.TryGetValue(subsystem.Capability.Attribute.Category, out VM_ControllerCapabilityCategory category))
				{
					category = new VM_ControllerCapabilityCategory(this, subsystem.Capability.Attribute.Category);
					categories[category.Name] = category;
				}
			}
			// Assigning the set moves the change handlers from the old capabilities to the new
			// ones.
			SerializableCapabilities = serializableCapabilities;

			Categories = categories;

			foreach (KeyValuePair<string, VM_ControllerCapabilityCategory> category in Categories)
				category.Value.Refresh();
			// The new set is passed on so that selected subsystems follow the rebuilt
			// capabilities.
			RefreshConfigurators(serializableCapabilities);
		}

		private void OnCapabilityChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the implementation choice or the enabled flag affects which subsystems are
			// selected, so other property changes are ignored.
			if (e.PropertyName.Equals(nameof(VM_ControllerCapability.SelectedImplementation)) || e.PropertyName.Equals(nameof(VM_ControllerCapability.IsEnabled)))
				RefreshConfigurators();
		}

		private List<Type> GetMappedCapabilities(ControllerCapabilityImplementation implementation)
		{
			// Returns null when there are no capabilities, otherwise the types of the capabilities
			// whose chosen implementation equals the given one.
			return Capabilities?.Values.Where(c => c.SelectedImplementation != null && Equals(c.SelectedImplementation.Implementation, implementation)).Select(capability => capability.CapabilityType).ToList();
		}

		/// <summary>
		/// Keeps one subsystem per distinct implementation among enabled capabilities, e.g. two
		/// enabled capabilities sharing an implementation produce one entry; an instance already
		/// selected is reused so that its configurator is kept.
		/// </summary>
		private void RefreshConfigurators(HashSet<VM_ControllerCapability> serializableCapabilities = null)
		{
			if (serializableCapabilities == null)
				serializableCapabilities = SerializableCapabilities;

			Dictionary<ControllerCapabilityImplementation, VM_ControllerCapabilityImplementation> newImplementations = new Dictionary<ControllerCapabilityImplementation, VM_ControllerCapabilityImplementation>();
			foreach (VM_ControllerCapability capability in serializableCapabilities.Where(c => c.IsEnabled))
			{
				// Enabled capabilities must have a SelectedImplementation, since it is
				// dereferenced here without a check.
				if (newImplementations.ContainsKey(capability.SelectedImplementation.Implementation))
					continue;

				int? replacementIndex = SelectedSubsystems?.IndexOf(capability.SelectedImplementation);
				VM_ControllerCapabilityImplementation selectedSubsystem;

				if (replacementIndex.HasValue && replacementIndex.Value > -1)
					selectedSubsystem = SelectedSubsystems[replacementIndex.Value];
				else
					selectedSubsystem = capability.SelectedImplementation;

				newImplementations[capability.SelectedImplementation.Implementation] = selectedSubsystem;
			}

			// The SelectedSubsystems setter reconciles this new collection with the current one,
			// adding, reusing and pruning as needed.
			SelectedSubsystems = new ObservableCollection<VM_ControllerCapabilityImplementation>(newImplementations.Values);
		}

		private void OnSubsystemConfigurationChanged(object sender, PropertyChangedEventArgs e)
		{
			// Completeness depends on each configurator's IsComplete, so any configurator change
			// re-raises it.
			OnPropertyChanged(nameof(IsComplete));
		}

		public override void ValidateConfiguration()
		{
			foreach (VM_ControllerCapabilityImplementation subsystem in SelectedSubsystems)
			{
				if (subsystem.Configurator != null)
				{
					subsystem.Configurator.ImplementationType = subsystem.ImplementationType;
					subsystem.Configurator.ValidateConfiguration();
				}
				else
				{
					// Subsystems without a configurator are validated through a temporary
					// parameterless configurator, given the controller, the implementation type
					// and the mapped capability types.
					new VM_ParameterlessControllerSubsystemConfigurator()
					{
						CapabilityTypes = GetMappedCapabilities(subsystem.Implementation),
						Controller = (RENDALOR.Control.IController)Configured,
						ImplementationType = subsystem.ImplementationType
					}.ValidateConfiguration();
				}
			}

			// The base validation runs only after every subsystem has been validated.
			base.ValidateConfiguration();
		}

		/// <summary>
		/// Only detaches the change handlers; the collections and their items are left as they are.
		/// </summary>
		public void Dispose()
		{
			if (Capabilities != null)
			{
				foreach (VM_ControllerCapability capability in Capabilities.Values)
					capability.PropertyChanged -= OnCapabilityChanged;
			}

			if (SelectedSubsystems == null)
				return;

			foreach (VM_ControllerCapabilityImplementation subsystem in SelectedSubsystems.Where(s => s.Configurator != null))
				subsystem.Configurator.PropertyChanged -= OnSubsystemConfigurationChanged;
		}

		#endregion
	}
}
