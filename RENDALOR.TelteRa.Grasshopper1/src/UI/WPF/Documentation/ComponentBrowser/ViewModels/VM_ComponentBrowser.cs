/*
 * Builds a searchable, filterable list of Grasshopper components for a WPF browser and places the
 * chosen one on the active canvas. On construction it groups the component server's libraries into
 * assembly view models keyed by library id. It then turns object proxies into component view
 * models, skipping parameters and settings surrogates and expanding dynamic proxies into one
 * template entry per leaf function set. Search token changes schedule a short deferred refresh:
 * each visible component is scored off the UI thread, then the sorted, filtered view is refreshed
 * on the main thread. The view's filter reads the weights written by Sort together with each
 * library's Enabled flag, so weights must be computed before the view refreshes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Grasshopper;
using Grasshopper.Kernel;
using RENDALOR.Helpers;
using static RENDALOR.Helpers.AsyncHelpers;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Resources.ComponentIcons;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.Reflection;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Filtering;
using Prism.Commands;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels
{
	public class VM_ComponentBrowser
		: VM_Base, IDisposable
	{
		#region Private Fields
		/// <summary>
		/// Maps each library id to the view model that shows it. Ids of libraries merged into a
		/// group all map to that group, which is how a component's LibraryGuid finds its enable
		/// switch.
		/// </summary>
		private           Dictionary<Guid, VM_GrasshopperAssembly>              _identifiedAssemblies;
		private           ICollectionView                                       _assembliesView;
		private           ICommand                                              _toggleAllLibrariesCommand;
		private           ObservableCollection<VM_GrasshopperComponentBase>		_components;
		private           ICollectionView                                       _componentsView;
		private           VM_GrasshopperComponentBase                         _selectedComponent;
		private           ICommand                                              _addComponentToDocumentCommand;
		private           VM_SearchBar                                          _search;
		private           bool                                                  _runSearch;
		/// <summary>
		/// Delay handed to every Defer call made after a token change.
		/// </summary>
		private readonly  TimeSpan                                              _defaultDeferredActionDelay = TimeSpan.FromMilliseconds(25);
		/// <summary>
		/// Created on the first token change and reused for all later ones.
		/// </summary>
		private 		    DeferredAction														_deferredRefresh;
		private static readonly Type                                            _parameterInterfaceType     = typeof(IGH_Param);
		private static readonly Type                                            _settingsSurrogateType      = typeof(SessionSettingsSurrogate);
		/// <summary>
		/// Highest weight seen during the last Sort run; reset to zero at its start and raised only
		/// when search tokens exist.
		/// </summary>
		private           double                                                _maxItemWeight;
		#endregion Private Fields

		#region Public Constructors
		public VM_ComponentBrowser()
		{
			// Design-time instances skip all setup, leaving the search bar, collections, views and
			// commands null.
			if (!UIClient.IsInDesignMode)
			{
				_search = new VM_SearchBar();

				// Removing before adding keeps exactly one subscription.
				Search.Tokens.CollectionChanged -= OnTokensChanged;
				Search.Tokens.CollectionChanged += OnTokensChanged;

				// Assemblies must come first, because the component filter looks up
				// IdentifiedAssemblies as soon as the deferred view refresh in
				// InitializeComponents ends.
				InitializeAssemblies();
				InitializeComponents();
			}
		}
		#endregion Public Constructors

		#region Internal Properties
		internal ObservableCollection<VM_GrasshopperComponentBase> Components
		{
			get => _components;
			set
			{
				if (!Equals(_components, value))
				{
					_components = value;
					OnPropertyChanged();
				}
			}
		}
		#endregion Internal Properties

		#region Public Properties
		public bool IsSearchInProgress
		{
			get => _runSearch;
			private set
			{
				if (_runSearch != value)
				{
					_runSearch = value;
					OnPropertyChanged();
				}
			}
		}

		private ObservableCollection<VM_GrasshopperAssembly> Assemblies { get; } = new ObservableCollection<VM_GrasshopperAssembly>();
		
		public bool ShowAssemblies { get; } = true;

		public ICollectionView AssembliesView
		{
			get => _assembliesView;
			private set
			{
				if (!Equals(_assembliesView, value))
				{
					_assembliesView = value;
					OnPropertyChanged();
				}
			}
		}

		public ICommand ToggleAllLibrariesCommand
		{
			get => _toggleAllLibrariesCommand;
			private set
			{
				if (!Equals(_toggleAllLibrariesCommand, value))
				{
					_toggleAllLibrariesCommand = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Returns true when there are no libraries, since All is true on an empty sequence.
		/// </summary>
		public bool AreAllLibrariesEnabled => Assemblies.All(a => a.Enabled);

		/// <summary>
		/// For example, three enabled entries out of five gives "3/5"; a group counts as one entry.
		/// </summary>
		public string AssemblyHeaderSuffix
		{
			get
			{
				return $"{FilterableAssemblyCount}/{Assemblies?.Count ?? 0}";
			}
		}

		public ICollectionView ComponentsView
		{
			get => _componentsView;
			private set
			{
				if (!Equals(_componentsView, value))
				{
					_componentsView = value;
					OnPropertyChanged();
				}
			}
		}

		public VM_GrasshopperComponentBase SelectedComponent
		{
			get => _selectedComponent;
			set
			{
				if (!Equals(_selectedComponent, value))
				{
					_selectedComponent = value;
					OnPropertyChanged();
				}
			}
		}

		public ICommand AddComponentToDocumentCommand
		{
			get => _addComponentToDocumentCommand;
			private set
			{
				if (!Equals(_addComponentToDocumentCommand, value))
				{
					_addComponentToDocumentCommand = value;
					OnPropertyChanged();
				}
			}
		}

		public VM_SearchBar Search
		{
			get => _search;
			set
			{
				if (!Equals(_search, value))
				{
					_search = value;
					OnPropertyChanged();
				}
			}
		}
		#endregion Public Properties

		#region Private Properties
		private Dictionary<Guid, VM_GrasshopperAssembly> IdentifiedAssemblies
		{
			get => _identifiedAssemblies;
			set
			{
				if (!Equals(_identifiedAssemblies, value))
				{
					_identifiedAssemblies = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Framework library id: it is kept as a separate entry in InitializeAssemblies, and Sort
		/// adds 10 for each token matched by one of its components.
		/// </summary>
		private Guid RENDALORFrameworkIdentity { get; } = new Guid("{672B37DD-648A-4887-93A0-20172955C728}");

		private int FilterableAssemblyCount => Assemblies?.Count(vm => vm.Enabled) ?? 0;
		#endregion Private Properties

		#region Private Methods
		private void InitializeAssemblies()
		{
			#region Build Dictionary and List
			var libraries   = Instances.ComponentServer.Libraries;
			var identified  = new Dictionary<Guid, VM_GrasshopperAssembly>(libraries.Count);
			var coreLibs    = new List<GH_AssemblyInfo>();
			var hybridLibs  = new List<GH_AssemblyInfo>();
			var assemblies  = new List<VM_GrasshopperAssembly>();

			foreach (var library in libraries)
			{
				// Core libraries and the GhPython library are merged into one "Grasshopper" group.
				// Libraries whose path contains "RENDALOR-" are merged into the legacy group. The
				// framework library is added on its own. Every other library gets its own entry.
				if (library.IsCoreLibrary || library.Location.Contains("GhPython"))
					hybridLibs.Add(library);
				else if (library.Id.Equals(RENDALORFrameworkIdentity))
					assemblies.Add(new VM_GrasshopperAssembly(library, true));
				else if (library.Location.Contains("RENDALOR-"))
					coreLibs.Add(library);
				else
					assemblies.Add(new VM_GrasshopperAssembly(library, false));
			}

			// The group's main info is the first member whose Description contains lowercase
			// "core"; the legacy group looks for "Core", and Contains is case-sensitive.
			if (hybridLibs.Count > 0)
				assemblies.Add(new VM_GrasshopperAssemblyGroup(hybridLibs, hybridLibs.FirstOrDefault(l => l.Description.Contains("core")),
					false, ComponentIcons.GrasshopperLibrary, "Grasshopper", "Grasshopper components."));

			if (coreLibs.Count > 0)
				assemblies.Add(new VM_GrasshopperAssemblyGroup(coreLibs, coreLibs.FirstOrDefault(l => l.Description.Contains("Core")),
					false, null,
					"RENDALOR (legacy)", "Legacy version of RENDALOR."));

			foreach (var vm in assemblies)
			{
				vm.PropertyChanged -= OnAssemblyPropertyChanged;
				vm.PropertyChanged += OnAssemblyPropertyChanged;

				// Indexer assignment rather than Add, so a repeated id overwrites the earlier
				// entry instead of throwing.
				identified[vm.AssemblyInfo.Id] = vm;

				Assemblies.Add(vm);
				
				// Each member library's id also points to the group, so components from any merged
				// library resolve to one shared Enabled flag.
				if (vm is VM_GrasshopperAssemblyGroup group)
					foreach (var ghLibrary in group.AssemblyInfos)
						identified[ghLibrary.Id] = vm;
			}
			#endregion Build Dictionary and List

			#region Finish Setup
			IdentifiedAssemblies = identified;
			AssembliesView = CollectionViewSource.GetDefaultView(Assemblies);
			AssembliesView.SortDescriptions.Add(new SortDescription(nameof(VM_GrasshopperAssembly.Name), ListSortDirection.Ascending));
			// The command parameter is cast to bool, so it must be a boxed bool.
			ToggleAllLibrariesCommand = new DelegateCommand<object>(o => ToggleAllLibraries((bool)o));
			#endregion Finish Setup
		}

		private void ToggleAllLibraries(bool value)
		{
			foreach (var assembly in Assemblies)
				assembly.Enabled = value;
		}

		/// <summary>
		/// The header count, the all-enabled flag and the component filter all depend on Enabled,
		/// so all three are refreshed together.
		/// </summary>
		private void OnAssemblyPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(VM_GrasshopperAssembly.Enabled)))
			{
				OnPropertyChanged(nameof(VM_ComponentBrowser.AssemblyHeaderSuffix));
				OnPropertyChanged(nameof(VM_ComponentBrowser.AreAllLibrariesEnabled));
				ComponentsView.Refresh();
			}
		}
		
		private void InitializeComponents()
		{
			var components = new List<VM_GrasshopperComponentBase>();
			// Dynamic proxies are tested first and expanded into templates; any other proxy whose
			// type is a parameter or a settings surrogate is skipped, and the rest become plain
			// component entries.
			using (var proxies = Instances.ComponentServer.ObjectProxies.GetEnumerator())
				while (proxies.MoveNext())
					if (proxies.Current is RENDALOR_DynamicComponentProxy dynamicComponent)
						AnalyzeDynamicComponent(ref components, dynamicComponent);
					else if (_parameterInterfaceType.IsAssignableFrom(proxies.Current.Type))
						continue;
					else if (!_settingsSurrogateType.IsAssignableFrom(proxies.Current.Type))
						components.Add(new VM_GrasshopperComponent(proxies.Current));

			Components = new ObservableCollection<VM_GrasshopperComponentBase>(components);
			ComponentsView = CollectionViewSource.GetDefaultView(Components);

			// DeferRefresh batches the filter and both sort settings into a single refresh when
			// the block is disposed.
			using (ComponentsView.DeferRefresh())
			{
				ComponentsView.Filter = o => IsComponentEligible((VM_GrasshopperComponentBase)o);
				// Highest weight first, with ties broken by name. After a Sort run with no tokens
				// every visible weight is 0, so the order falls back to name.
				ComponentsView.SortDescriptions.Add(new SortDescription(nameof(VM_GrasshopperComponentBase.SortingWeight), ListSortDirection.Descending));
				ComponentsView.SortDescriptions.Add(new SortDescription(nameof(VM_GrasshopperComponentBase.ComparableName), ListSortDirection.Ascending));
			}

			AddComponentToDocumentCommand = new DelegateCommand<IShell>(AddToDocument);
		}

		/// <summary>
		/// The top call (from null) reads the suite's children and only recurses into its nested
		/// sets. Deeper calls add a template for each leaf set and keep recursing. Example: suite
		/// holds set B, which holds set C with functions. B is not a leaf, so it recurses into C
		/// with parentChain [B], and C becomes a template with parents [B]. Functions sitting
		/// directly in a set that also has nested sets get no entry.
		/// </summary>
		private static void AnalyzeDynamicComponent(ref List<VM_GrasshopperComponentBase> components, RENDALOR_DynamicComponentProxy toAnalyze,
		                                            FunctionSet from = null, List<FunctionSet> parents = null)
		{
			var signature = from is null
				? toAnalyze.Suite.OrderedChildren.ToArray()
				: from.OrderedChildren.ToArray();
			var subSuites = signature.OfType<FunctionSet>().ToList();
			// Only leaf sets, which have no nested function set, become template entries. Their
			// parent chain is passed down through parentChain so each leaf knows its path.
			var isLeaf    = subSuites.Count == 0;
			if (from is null)
				foreach (var subSuite in subSuites)
					AnalyzeDynamicComponent(ref components, toAnalyze, subSuite);
			else
			{
				var parentChain = new List<FunctionSet>();
				if (parents != null)
					parentChain.AddRange(parents);
				parentChain.Add(from);
				if (isLeaf)
				{
					var vmSet = new VM_GrasshopperComponentTemplate(toAnalyze, from, signature.OfType<Function>().ToList(), parents);

					components.Add(vmSet);
				}

				foreach (var subSuite in subSuites)
					AnalyzeDynamicComponent(ref components, toAnalyze, subSuite, parentChain);
			}
		}

		/// <summary>
		/// Clears the search and awaits a refresh so tokens no longer hide anything, then
		/// re-enables the component's library if it was off. The entry is then found by proxy Guid
		/// for plain components, or by template Id for dynamic ones.
		/// </summary>
		internal async Task SetSelection(IGH_DocumentObject component)
		{
			Search.Clear();

			await RefreshAsync();

			var dynamicComponent = component as GHC_Dynamic;
			var proxy            = Instances.ComponentServer.EmitObjectProxy(component.ComponentGuid);
			if (IdentifiedAssemblies.TryGetValue(proxy.LibraryGuid, out var assembly) && !assembly.Enabled)
				assembly.Enabled = true;

			// FirstOrDefault yields null when no entry matches, and that null then clears the
			// selection.
			VM_GrasshopperComponentBase matchingProxy = dynamicComponent is null ? Components.FirstOrDefault(vm => vm.Proxy.Guid.Equals(proxy.Guid))
																				  : Components.OfType<VM_GrasshopperComponentTemplate>().FirstOrDefault(vm => vm.Template.Id.Equals(dynamicComponent.Template.Id));

			UIClient.RunOnMainThread(() =>
			{
				SelectedComponent = matchingProxy;
				// For a dynamic component, the overload whose Id matches the component's current
				// overload is also selected.
				if (dynamicComponent != null && SelectedComponent is VM_GrasshopperComponentTemplate template)
					template.SelectedOverload = template.UnsortedOverloads.FirstOrDefault(o => o.Overload.Id.Equals(dynamicComponent.Overload.Id));
			}, null, true, DispatcherPriority.Normal);
		}

		/// <summary>
		/// Performs the following steps:
		/// 1. Verify current selection - if null, return
		/// 2. Instantiate a new copy of the current selection - if that fails, return
		/// 3. If the active canvas has no document, create a new document and show it on the canvas
		/// 4. If the instance is a dynamic component, update the component to the appropriate overload
		/// 5. Add the instance to the active canvas' document
		/// 6. Move the instance to the center of the canvas and recompute it
		/// 7. Hide the shell
		/// </summary>
		/// <param name="shell">Shell to hide once the component has been added to the document</param>
		private void AddToDocument(IShell shell)
		{
			if (SelectedComponent is null)
				return;

			// Create a new instance of the selected component
			var instance = Instances.ComponentServer.EmitObject(SelectedComponent.Proxy.Guid);
			if (instance is null)
				return;

			// Creates a new document and attaches it to the canvas, then refreshes the canvas and
			// pumps pending Windows Forms messages before starting the document's first solution.
			if (Instances.ActiveCanvas.Document is null)
			{
				var doc = Instances.DocumentServer.AddNewDocument();
				Instances.ActiveCanvas.Document = doc;
				Instances.ActiveCanvas.Refresh();
				System.Windows.Forms.Application.DoEvents();
				Instances.ActiveCanvas.Document.NewSolution(false);
			}
			
			// The overload is passed one below the view model's Index; an overload with Index 1 is
			// passed as 0.
			if (instance is GHC_Dynamic dynamicComponent && SelectedComponent is VM_GrasshopperComponentTemplate templateComponent)
				dynamicComponent.ChangeTemplate(templateComponent.Template,
					templateComponent.SelectedOverload.Index - 1,
					true);

			Instances.ActiveCanvas.Document.AddObject(instance, false, int.MaxValue);

			// The pivot is set after AddObject, placing the component at the viewport midpoint
			// before its solution is expired.
			instance.Attributes.Pivot = Instances.ActiveCanvas.Viewport.MidPoint;
			instance.ExpireSolution(true);

			shell.Hide();
		}

		/// <summary>
		/// Token edits are debounced through one shared DeferredAction, which calls RefreshAsync
		/// after the delay.
		/// </summary>
		private void OnTokensChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_deferredRefresh is null)
				_deferredRefresh = DeferredAction.Create(async () =>
				{
					await RefreshAsync();
				});

			_deferredRefresh.Defer(_defaultDeferredActionDelay);
		}

		/// <summary>
		/// Scoring runs on a thread-pool thread, while the view refresh, the selection and the
		/// busy-flag reset are sent to the main thread. An exception from scoring or dispatching is
		/// swallowed after the busy flag is cleared.
		/// </summary>
		private async Task RefreshAsync()
		{
			try
			{
				IsSearchInProgress = true;

				await System.Threading.Tasks.Task.Run(() => Sort());

				UIClient.RunOnMainThread(() =>
				{
					ComponentsView.Refresh();
					ComponentsView.MoveCurrentToFirst();
					// CurrentItem is the top-ranked eligible component, or null when the filtered
					// view is empty.
					SelectedComponent = (VM_GrasshopperComponentBase)ComponentsView.CurrentItem;
					if (Search.Tokens.Count < 1)
					{
						// Do not select a component if there is no search.
						SelectedComponent = null;
					}

					IsSearchInProgress = false;
				}, null, true, DispatcherPriority.Normal);
			}
			catch
			{
				IsSearchInProgress = false;
			}
		}

		/// <summary>
		/// Worked example: for token "add" and a plain component named "addition", the name
		/// contains the token, so it scores 50 minus the Levenshtein distance 5, giving 45. A
		/// framework component adds 10, making 55. Description occurrences and parameter hits are
		/// then added. Distances above 50 make the name term negative.
		/// </summary>
		private void Sort()
		{
			_maxItemWeight = 0;

			var isTokenListEmpty = Search.Tokens.Count == 0;
			var lowerTokens      = Search.Tokens.Select(t => t.ToLowerInvariant()).ToList();

			// Hidden components keep their old weight, but the filter excludes them anyway.
			foreach (var component in Components.Where(c => c.IsVisible))
			{
				var weight = 0.0;

				if (!isTokenListEmpty)
				{
					if (!string.IsNullOrEmpty(component.ComparableName))
					{
						foreach (var token in lowerTokens)
						{
							// Tokens not found in the name add nothing from this block, not even
							// the framework bonus.
							if (!component.ComparableName.Contains(token))
								continue;

							var isMatch = false;
							// A template whose path element or own name equals the token exactly
							// gets a flat 100 in place of the distance-based term.
							if (component is VM_GrasshopperComponentTemplate template
								&& (template.PathElements.Any(e => e.Equals(token)) || template.ComparableName.Equals(token)))
							{
								weight  += 100.0;
								isMatch =  true;
							}

							if (!isMatch)
								weight += 50.0 - StringHelpers.LevenshteinDistance(component.ComparableName, token);

							if (component.Proxy.LibraryGuid.Equals(RENDALORFrameworkIdentity))
								weight += 10.0;
						}
					}

					// The guard checks Description, but matches are counted in
					// ComparableDescription. Regex.Escape makes the token match literally, so each
					// occurrence adds 1.
					if (!string.IsNullOrEmpty(component.Description))
						foreach (var token in lowerTokens)
							weight += Regex.Matches(component.ComparableDescription, Regex.Escape(token)).Count;

					var plainComponent = component as VM_GrasshopperComponent;
					// Templates sum parameter weights across all their overloads, and plain
					// components score their own inputs and outputs. Any other type adds 0.
					if (plainComponent is null)
						weight +=
							(component as VM_GrasshopperComponentTemplate)?.UnsortedOverloads.Sum(overload => GetParametersSortingWeight(overload, lowerTokens)) ?? 0;
					else
						weight += GetParametersSortingWeight(plainComponent, lowerTokens);

					_maxItemWeight = Math.Max(_maxItemWeight, weight);
				}

				component.SortingWeight = weight;
			}
		}

		/// <summary>
		/// The inputs and outputs are scanned once per token, so a parameter matching two tokens
		/// counts twice. Null input or output lists add 0.
		/// </summary>
		private static double GetParametersSortingWeight(VM_GrasshopperComponent component, List<string> tokens)
		{
			var weight = 0.0;

			foreach (var token in tokens)
			{
				weight += component.Inputs?.Sum(input => GetParameterSortingWeight(input, token)) ?? 0.0;
				weight += component.Outputs?.Sum(output => GetParameterSortingWeight(output, token)) ?? 0.0;
			}

			return weight;
		}
		
		/// <summary>
		/// Gives 0, 1 or 2 per parameter: the name and the description each count once however
		/// often the token appears, and null fields count 0.
		/// </summary>
		private static double GetParameterSortingWeight(VM_GrasshopperComponentParameter parameter, string token)
			=> ((parameter.ComparableName?.Contains(token) ?? false) ? 1.0 : 0.0) +
			   ((parameter.ComparableDescription?.Contains(token) ?? false) ? 1.0 : 0.0);

		/// <summary>
		/// Hidden components, components from unknown libraries and components from disabled
		/// libraries are excluded. With no tokens everything else shows; otherwise only a positive
		/// weight passes, so zero or negative scores are hidden.
		/// </summary>
		private bool IsComponentEligible(VM_GrasshopperComponentBase component)
		{
			if (!component.IsVisible) return false;

			var id = component.Proxy.LibraryGuid;
			if (!IdentifiedAssemblies.TryGetValue(id, out var vm)) return false;

			var isTokenListEmpty = Search.Tokens.Count == 0;
			if (!vm.Enabled) return false;
			if (isTokenListEmpty) return true;

			return component.SortingWeight > 0;
		}
		#endregion Private Methods

		#region IDisposable Implementation
		/// <summary>
		/// Detaches the handlers attached in the constructor and in InitializeAssemblies.
		/// </summary>
		public void Dispose()
		{
			Search.Tokens.CollectionChanged -= OnTokensChanged;

			if (Assemblies?.Count > 0)
				foreach (var assembly in Assemblies)
					assembly.PropertyChanged -= OnAssemblyPropertyChanged;
		}
		#endregion IDisposable Implementation
	}
}
