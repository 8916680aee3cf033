/*
 * Pairs an obsolete Grasshopper component on the canvas with a chosen migration operation (update,
 * delete or ignore) and carries that operation out. On construction it scores the components of
 * the same library in the component browser against the obsolete one by name, parameter counts and
 * parameter matches, keeps the close ones as replacement options, and drops Update from the
 * allowed operations when none qualifies. Execute dispatches on Operation: Update inserts a new
 * component at the old one's document index, moving wires, single constants and groups across and
 * extracting unmatched parameters into placeholder groups. Delete removes the component and leaves
 * locked floating copies of its parameters in a labelled group. Both record undo events and return
 * a status message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using Grasshopper;
using Grasshopper.GUI.Alignment;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using GH_IO.Serialization;
using RENDALOR.Helpers;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.System;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using Prism.Commands;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
	public class VM_MigrationOperation : VM_Base, IEquatable<VM_MigrationOperation>
	{
		/// <summary>
		/// Starts with every MigrationOperation value; the constructor removes Update when no
		/// replacement is found, so the choice list never offers an operation the setter would
		/// coerce away.
		/// </summary>
		public ObservableCollection<MigrationOperation> AllowedOperations { get; } = new ObservableCollection<MigrationOperation>(Enum.GetValues(typeof(MigrationOperation)).Cast<MigrationOperation>());

		/// <summary>
		/// Order matters here: ObsoleteComponent must be set before TryFindUpdate reads it, and
		/// CanUpdate must be set before Operation is assigned because the Operation setter consults
		/// it.
		/// </summary>
		public VM_MigrationOperation(VM_ObsoleteComponent component, MigrationOperation operation = MigrationOperation.Update)
		{
			EditOperationCommand = new DelegateCommand<IShell>(Edit);

			ObsoleteComponent = component;

			CanUpdate = TryFindUpdate();
			if (!CanUpdate)
				AllowedOperations.Remove(MigrationOperation.Update);

			Operation = operation;
		}

		/// <summary>
		/// True only when TryFindUpdate produced an UpdatedComponent with at least one option;
		/// fixed for the lifetime of the instance.
		/// </summary>
		public bool CanUpdate { get; }

		private string _description;

		public string Description
		{
			get => _description;
			protected set
			{
				if (string.Equals(_description, value, StringComparison.Ordinal))
					return;
				_description = value;
				OnPropertyChanged();
			}
		}

		public Bitmap Icon => ObsoleteComponent.Icon;

		public VM_ObsoleteComponent ObsoleteComponent { get; }

		private VM_UpdatedComponent _updatedComponent;

		public VM_UpdatedComponent UpdatedComponent
		{
			get => _updatedComponent;
			protected set
			{
				if (Equals(_updatedComponent, value))
					return;
				_updatedComponent = value;
				OnPropertyChanged();
			}
		}

		private MigrationOperation _operation;

		public MigrationOperation Operation
		{
			get => _operation;
			set
			{
				if (_operation == value)
					return;
				// An Update request on a component without a replacement is silently turned into
				// Ignore rather than rejected, which also covers Merge copying Update from another
				// instance.
				if (value == MigrationOperation.Update && !CanUpdate)
					value = MigrationOperation.Ignore;
				_operation = value;
				OnPropertyChanged();
				// Keeps Description in step with the new operation.
				OnOperationChanged();
			}
		}

		public ICommand EditOperationCommand { get; }

		public override string ToString()
		{
			return $"{ObsoleteComponent} ={Operation}=> {UpdatedComponent}";
		}

		/// <summary>
		/// Throws an invalid cast exception if instance is not a VM_MigrationOperation; Operation
		/// is copied through its setter, so the coercion to Ignore still applies to this instance.
		/// </summary>
		public override void Merge(VM_Base instance)
		{
			VM_MigrationOperation migrationOperation = (VM_MigrationOperation)instance;
			Operation = migrationOperation.Operation;
			UpdatedComponent = migrationOperation.UpdatedComponent;
		}

		private bool TryFindUpdate()
		{
			// Without a proxy the library of the obsolete component is unknown, so no candidates
			// can be gathered.
			IGH_ObjectProxy obsoleteProxy = Instances.ComponentServer.EmitObjectProxy(ObsoleteComponent.Component.ComponentGuid);
			if (obsoleteProxy == null)
				return false;

			// Candidates are limited to browser entries that share the obsolete component's
			// LibraryGuid.
			List<VM_GrasshopperComponentBase> updateCandidates = GrasshopperClient.Instance.Menu.Help.Browser.Components.Where(c => c.Proxy.LibraryGuid.Equals(obsoleteProxy.LibraryGuid)).ToList();
			if (updateCandidates.Count < 1)
				return false;

			ConcurrentDictionary<VM_GrasshopperComponent, double> comparisonResults = new ConcurrentDictionary<VM_GrasshopperComponent, double>();
			foreach (VM_GrasshopperComponentBase candidate in updateCandidates)
			{
				// Every overload of a template is scored, while a plain component is scored only
				// if it has a component instance and is not itself obsolete.
				if (candidate is VM_GrasshopperComponentTemplate vmTemplate)
				{
					foreach (VM_GrasshopperComponentOverload vmOverload in vmTemplate.UnsortedOverloads)
						comparisonResults[vmOverload] = Compare(vmOverload);
				}
				else
				{
					VM_GrasshopperComponent vmCandidate = (VM_GrasshopperComponent)candidate;
					if (vmCandidate.Component != null && !candidate.IsObsolete)
						comparisonResults[vmCandidate] = Compare(vmCandidate);
				}
			}

			VM_GrasshopperComponent[] sortedOverloads = comparisonResults.Keys.ToArray();
			double[] comparisonScores = comparisonResults.Values.ToArray();

			// Sorts the scores ascending and reorders the component array in parallel, so index 0
			// holds the lowest, best score.
			Array.Sort(comparisonScores, sortedOverloads);

			Dictionary<VM_GrasshopperComponent, double> closestUpdateSelection = new Dictionary<VM_GrasshopperComponent, double>();
			for (int i = 0; i < sortedOverloads.Length; i++)
			{
				VM_GrasshopperComponent component = sortedOverloads[i];
				double score = comparisonScores[i];

				// Keeps only candidates scoring at most 10; since the list is sorted, the first
				// score above 10 ends the loop. Example: scores 0, 7, 12 keep the first two.
				if (score - 0d > 10)
					break;

				closestUpdateSelection[component] = score;
			}

			// Fails when nothing was scored or the best score exceeds 30. A best score above 10
			// but at most 30 passes here with an empty selection, leaving the result to the
			// options VM_UpdatedComponent builds from it.
			if (comparisonScores.Length < 1 || !(comparisonScores[0] <= 30))
				return false;

			UpdatedComponent = new VM_UpdatedComponent(ObsoleteComponent, closestUpdateSelection);
			return UpdatedComponent.Options.Count > 0;
		}

		private double Compare(VM_GrasshopperComponent component)
		{
			// A migration override that names this candidate's Guid scores 0, which places it
			// first, since the computed scores below are never negative.
			if (ObsoleteComponent.HasMigrationOverride)
			{
				if (ObsoleteComponent.MigrationOverride.Equals(component.Proxy.Guid))
					return 0;
			}

			// Only visible parameters take part in the comparison.
			return Compare(ObsoleteComponent.ComparableName, ObsoleteComponent.ComparableDescription, ObsoleteComponent.Inputs.Where(p => p.IsVisible).ToList(), ObsoleteComponent.Outputs.Where(p => p.IsVisible).ToList(),
				component.ComparableName, component.ComparableDescription, component.Inputs.Where(p => p.IsVisible).ToList(), component.Outputs.Where(p => p.IsVisible).ToList());
		}

		/// <summary>
		/// Lower is closer. The name distance weighs ten per edit, then each unit of difference in
		/// input or output count and each obsolete parameter without a match adds one. Example:
		/// name distance 1 gives 10, three inputs against two adds 1, and one unmatched input adds
		/// 1, for 12, which exceeds the cutoff of 10.
		/// </summary>
		private static double Compare(string obsoleteName, string obsoleteDescription, IList<VM_GrasshopperComponentParameter> obsoleteInputs, IList<VM_GrasshopperComponentParameter> obsoleteOutputs,
			string name, string description, IList<VM_GrasshopperComponentParameter> inputs, IList<VM_GrasshopperComponentParameter> outputs)
		{
			// Only the candidate name is lowercased and stripped of zero-width spaces;
			// obsoleteName is compared as given.
			double score = StringHelpers.LevenshteinDistance(StringHelpers.ToLowerCase(name).Replace("\u200B", ""), obsoleteName) * 10;

			score += Math.Abs(obsoleteInputs.Count - inputs.Count);
			score += Math.Abs(obsoleteOutputs.Count - outputs.Count);

			int index = 0;
			// Enum parameters are compared by their enumeration type rather than their parameter
			// class, so two enum parameters of different enums do not count as the same type.
			List<Type> inputTypes = inputs.Select(p => p.Parameter is EnumParameter ep ? ep.EnumerationType : p.Parameter.GetType()).ToList();
			List<Type> outputTypes = outputs.Select(p => p.Parameter is EnumParameter ep ? ep.EnumerationType : p.Parameter.GetType()).ToList();
			
			foreach (VM_GrasshopperComponentParameter obsoleteInput in obsoleteInputs)
			{
				Type obsoleteType = obsoleteInput.Parameter is EnumParameter obsoleteEnum ? obsoleteEnum.EnumerationType : obsoleteInput.Parameter.GetType();
				// The matched parameter is discarded; only whether a match exists affects the
				// score.
				if (!TryMatchParameter(obsoleteInput.ComparableName, obsoleteType, index, inputs, inputs.Select(i => i.ComparableName).ToList(), inputTypes, out _))
					score++;
				index++;
			}

			index = 0;
			foreach (VM_GrasshopperComponentParameter obsoleteOutput in obsoleteOutputs)
			{
				Type obsoleteType = obsoleteOutput.Parameter is EnumParameter obsoleteEnum ? obsoleteEnum.EnumerationType : obsoleteOutput.Parameter.GetType();
				if (!TryMatchParameter(obsoleteOutput.ComparableName, obsoleteType, index, outputs, outputs.Select(o => o.ComparableName).ToList(), outputTypes, out _))
					score++;
				index++;
			}

			return score;
		}

        public override bool Equals(object other)
		{
			return Equals(other as VM_MigrationOperation);
		}

		/// <summary>
		/// Two operations are equal when their obsolete components share both the component Guid
		/// and the instance Guid; a null other yields false because the nullable Guid is compared
		/// against a non-null one.
		/// </summary>
		public bool Equals(VM_MigrationOperation other)
		{
			return ObsoleteComponent.Component.ComponentGuid.Equals(other?.ObsoleteComponent.Component.ComponentGuid)
			       && ObsoleteComponent.Component.InstanceGuid.Equals(other?.ObsoleteComponent.Component.InstanceGuid);
		}

		protected void Edit(IShell parentShell)
		{
		}

		private void OnOperationChanged()
		{
			switch(Operation)
			{
				case MigrationOperation.Ignore:
					Description = "will be ignored";
					break;
				case MigrationOperation.Delete:
					Description = "will be deleted";
					break;
				case MigrationOperation.Update:
					Description = "will be updated";
					break;
			}
		}

		/// <summary>
		/// Ignore leaves the document untouched and only returns a warning; an unknown operation
		/// value throws.
		/// </summary>
		public string Execute()
		{
			string result = "";
			switch (Operation)
			{
				case MigrationOperation.Ignore:
					result = "[MIGRATION] The component '" + ObsoleteComponent.Name + "' is obsolete, and might lead to errors and/or instabilities. Please consider updating it.";
					break;
				case MigrationOperation.Update:
					result = Update();
					break;
				case MigrationOperation.Delete:
					result = Delete();
					break;
				default:
					throw new NotSupportedException(string.Format("[MIGRATION] Unsupported migration operation: {0}", Operation));
			}

			return result;
		}

		private string Update()
		{
			// These two early returns leave the document untouched.
			if (UpdatedComponent == null)
				return "[MIGRATION] The component '" + ObsoleteComponent.Name + "' cannot be updated automatically.";
			if (!UpdatedComponent.TryCreateInstance())
				return "[MIGRATION] The component '" + ObsoleteComponent.Name + "' was not updated: the creation of the replacement component failed.";
            
			// Any exception below is turned into a failure message instead of propagating to the
			// caller.
			try
			{
				IGH_Component newComponent = UpdatedComponent.Component;
				IGH_Component oldComponent = ObsoleteComponent.Component;

				GH_Document document = ObsoleteComponent.GetDocument();
				if (document == null)
					throw new InvalidOperationException("oldComponent must be part of a GH_Document already");

				// The old index is kept so that the new component takes the same position in the
				// object list.
				int index = document.Objects.IndexOf(oldComponent);
				if (index < 0)
					throw new InvalidOperationException("oldComponent must be part of a GH_Document already");

				if (UpdatedComponent.GetDocument() != null)
					throw new InvalidOperationException("newComponent may not be part of a GH_Document yet");

				List<IGH_DocumentObject> modifiedObjects = new List<IGH_DocumentObject> { oldComponent };
				// Groups containing the old component are recorded together with it, so that undo
				// restores them as well.
				List<GH_Group> affectedGroups = document.Objects.OfType<GH_Group>().Where(g => g.Objects().Contains(oldComponent)).ToList();
				if (affectedGroups.Count > 0)
					modifiedObjects.AddRange(affectedGroups);

				document.UndoUtil.RecordRemoveObjectEvent($"Removed {ObsoleteComponent.Component.Name}", modifiedObjects);
				document.RemoveObject(oldComponent, false);

				List<GH_Group> removedGroups = new List<GH_Group>();
				GHC_Dynamic oldDynamic = oldComponent as GHC_Dynamic;
				IGHA_ChildWindow oldWindow = oldDynamic?.Attributes as IGHA_ChildWindow;

				// MatchParameters rewires connections from the old component's parameters onto the
				// new ones and returns any floating parameters it extracted. Placeholder groups
				// for unmatched parameters accumulate in removedGroups across both calls.
				List<IGH_DocumentObject> outputs = MatchParameters(document, false, oldComponent.Params.Output, newComponent.Params.Output, ref removedGroups);
				List<IGH_DocumentObject> inputs = MatchParameters(document, true, oldComponent.Params.Input, newComponent.Params.Input, ref removedGroups);
				
				newComponent.CreateAttributes();
				newComponent.Attributes.Pivot = oldComponent.Attributes.Pivot;
				newComponent.Attributes.ExpireLayout();

				IGH_VariableParameterComponent migratedVariableComponent = newComponent as IGH_VariableParameterComponent;
				// Variable-parameter components rebuild their parameter layout after inputs and
				// outputs have been changed.
				migratedVariableComponent?.VariableParameterMaintenance();

				newComponent.NickName = oldComponent.NickName;
				newComponent.Hidden = oldComponent.Hidden;
				newComponent.Locked = oldComponent.Locked;

				// The object table and attribute cache are cleared before insertion so that the
				// document rebuilds them with the new component included.
				document.DestroyObjectTable();
				document.DestroyAttributeCache();
				document.AddObject(newComponent, false, index);

				GHC_Dynamic newDynamic = newComponent as GHC_Dynamic;
				if (newDynamic != null && oldDynamic != null)
				{
					// Dynamic components keep their catalog selection across the swap.
					newDynamic.CatalogItemInstance = oldDynamic.CatalogItemInstance;
					newDynamic.CatalogItem = oldDynamic.CatalogItem;
				}

				IGHA_ChildWindow newWindow = newComponent.Attributes as IGHA_ChildWindow;
				if (newWindow != null && oldWindow != null)
					newWindow.TrySwapViewModel(oldWindow.ViewModel, true);

				List<IGH_DocumentObject> addedObjects = new List<IGH_DocumentObject> { newComponent };
				if (outputs.Count > 0)
					addedObjects.AddRange(outputs);
				if (inputs.Count > 0)
					addedObjects.AddRange(inputs);

				// The placeholder groups built by MatchParameters were never added to the document
				// until now; they are appended at the end.
				if (removedGroups != null && removedGroups.Count > 0)
				{
					foreach (GH_Group removedGroup in removedGroups)
					{
						document.AddObject(removedGroup, false, int.MaxValue);
						addedObjects.Add(removedGroup);
					}
				}

				if (affectedGroups != null && affectedGroups.Count > 0)
				{
					foreach (GH_Group group in affectedGroups)
					{
						// Each affected group is rebuilt with the same appearance and members,
						// plus the placeholder groups with their contents and the new component,
						// then replaces the original group.
						GH_Group migratedGroup = new GH_Group
						{
							Border = group.Border,
							Colour = group.Colour,
							Name = group.Name,
							NickName = group.NickName,
							Description = group.Description
						};

						foreach (Guid id in group.ObjectIDs)
							migratedGroup.AddObject(id);

						if (removedGroups != null && removedGroups.Count > 0)
						{
							foreach (GH_Group removedGroup in removedGroups)
							{
								migratedGroup.AddObject(removedGroup.InstanceGuid);
								foreach (Guid id in removedGroup.ObjectIDs)
									migratedGroup.AddObject(id);
							}
						}

						migratedGroup.AddObject(newComponent.InstanceGuid);

						int groupIndex = document.Objects.IndexOf(oldComponent);
						document.RemoveObject(group, false);
						document.AddObject(migratedGroup, false, groupIndex);

						addedObjects.Add(migratedGroup);
					}
				}

				// A single add record covers the new component, extracted parameters and all new
				// groups.
				document.UndoUtil.RecordAddObjectEvent($"Added {newComponent.Name}", addedObjects);

				if (newComponent is GHC_Base newRENDALORComponent)
					newRENDALORComponent.Redraw(true, true, true);

				return $"[MIGRATION] The component '{ObsoleteComponent.Name}' was successfully updated.";
			}
			catch (Exception ex)
			{
				return $"[MIGRATION] The component '{ObsoleteComponent.Name}' was not updated: {ex.Message}";
			}
		}

		/// <summary>
		/// Tries an exact case-insensitive name match first. Failing that, it considers only
		/// candidates of the same type: a single one wins, otherwise the closest name wins if its
		/// distance is under 3, else the candidate at indexToMatch wins if its type matches.
		/// Example: "pt" against a same-type "pts" has distance 1 and is taken.
		/// </summary>
		private static bool TryMatchParameter<T>(string nameToMatch, Type typeToMatch, int indexToMatch, IList<T> toMatchWith, IList<string> namesToMatchWith, IList<Type> typesToMatchWith, out T match)
		{
			match = default;
			string tokenToMatch = nameToMatch.ToLowerInvariant();

			Dictionary<T, double> matchScores = new Dictionary<T, double>();
			int index = 0;
			// Scores are recorded only up to the first exact match, but the type pass below runs
			// only when no exact match was found, so every candidate has a score by then.
			foreach (T f in toMatchWith)
			{
				string name = namesToMatchWith[index].ToLowerInvariant();
				int score = StringHelpers.LevenshteinDistance(tokenToMatch, name);
				matchScores[f] = score;

				index++;
				if (score > 0)
					continue;

				match = f;
				break;
			}

			if (match == null)
			{
				Dictionary<T, double> typeMatches = new Dictionary<T, double>();
				index = 0;

				foreach (T input in toMatchWith)
				{
					if (typeToMatch == typesToMatchWith[index])
					{
						typeMatches.Add(input, matchScores[input]);
					}

					index++;
				}

				if (typeMatches.Count == 1)
				{
					match = typeMatches.Keys.ElementAt(0);
				}
				else if (typeMatches.Count > 0)
				{
					T[] sortedMatches = typeMatches.Keys.ToArray();
					double[] sortedScores = typeMatches.Values.ToArray();
					Array.Sort(sortedScores, sortedMatches);
					// A distance under 3 means at most two edits between the lowercased names.
					if(sortedScores[0] < 3)
						match = sortedMatches[0];
					else if (toMatchWith.Count > indexToMatch)
					{
						T input = toMatchWith[indexToMatch];

						if(typeMatches.ContainsKey(input))
							match = input;
					}
				}
			}
						
			// Returns true exactly when some candidate was chosen.
			return !Equals(match, null);
		}

		/// <summary>
		/// The loop variable oldParameter walks the new component's parameters, and newParameter
		/// receives the matching parameter of the old component. matchedPairs is keyed by the old
		/// parameter, so each old parameter is used at most once.
		/// </summary>
		private List<IGH_DocumentObject> MatchParameters(GH_Document document, bool isInputSet, IList<IGH_Param> oldParameters, IList<IGH_Param> parameters, ref List<GH_Group> groups)
		{
			int index = 0;

			Dictionary<IGH_Param, IGH_Param> matchedPairs = new Dictionary<IGH_Param, IGH_Param>(parameters.Count);
			List<IGH_DocumentObject> extractedOldParameters = new List<IGH_DocumentObject>();

			List<string> oldParameterNicknames = oldParameters.Select(p =>
			{
				ComponentHelpers.Undecorate(p, out _, out string nickname);
				return nickname;
			}).ToList();

			List<Type> oldParameterTypes = oldParameters.Select(p => p is EnumParameter ep ? ep.EnumerationType : p.GetType()).ToList();

			// Matching is by undecorated nickname and by type, with the new parameter's position
			// as the fallback index.
			foreach (IGH_Param oldParameter in parameters)
			{
				ComponentHelpers.Undecorate(oldParameter, out _, out string oldParameterNickname);
				EnumParameter oldEnumParameter = oldParameter as EnumParameter;
				if (TryMatchParameter(oldParameterNickname, oldEnumParameter != null ? oldEnumParameter.EnumerationType : oldParameter.GetType(), index, oldParameters, oldParameterNicknames, oldParameterTypes, out IGH_Param newParameter)
				    && !matchedPairs.ContainsKey(newParameter))
				{
					matchedPairs[newParameter] = oldParameter;
					ComponentHelpers.ClonePropertiesFrom(oldParameter, newParameter);
					// The new parameter's own sources are cleared and replaced by the old
					// parameter's sources.
					oldParameter.RemoveAllSources();

					if (newParameter.SourceCount > 0)
					{
						foreach (IGH_Param source in newParameter.Sources)
						{
							oldParameter.AddSource(source);
						}
					}
					else if (isInputSet)
					{
						bool extract = true;
						try
						{
							dynamic oldValue = newParameter;
							dynamic newValue = oldParameter;

							IGH_Structure cache = (IGH_Structure)oldValue.PersistentData;
							IGH_Structure currentCache = (IGH_Structure)newValue.PersistentData;
							try
							{
								if (cache.IsEmpty)
								{
									extract = false;
								}
								else if (cache.DataCount == 1)
								{
									GrasshopperClient.Parameters.SetDefaultValue(oldParameter, ((dynamic)cache.AllData(false).First()).Value);
									extract = false;
								}
							}
							catch (Exception)
							{
								// If reading or applying the old data throws, the new parameter's
								// persistent data is reset from the first item of its own current
								// data. A failure there is caught by the outer handler.
								newValue.SetPersistentData(((dynamic)currentCache.AllData(false).First()).Value);
							}
						}
						catch (Exception)
						{
						}

						if (extract && TryExtractParameter(document, newParameter, false, out IGH_Param extracted))
						{
							extractedOldParameters.Add(extracted);
							oldParameter.AddSource(extracted);
						}
					}

					// For outputs, each downstream parameter that listened to the old output also
					// gets the new output as a source.
					if (!isInputSet)
					{
						foreach (IGH_Param recipient in newParameter.Recipients)
							recipient.AddSource(oldParameter);
					}
				}

				index++;
			}

			// Old parameters left unmatched are copied out as locked floating parameters, each in
			// its own placeholder group; only the input copies join the returned list.
			foreach (IGH_Param obsoleteParameter in oldParameters)
			{
				if (!matchedPairs.TryGetValue(obsoleteParameter, out _)
				    && TryExtractParameter(document, obsoleteParameter, true, out IGH_Param extractedParameter))
				{
					GH_Group placeholderGroup = new GH_Group { Colour = _placeholderColor, NickName = "[OBSOLETE]" };

					if (groups == null)
						groups = new List<GH_Group>(oldParameters.Count);

					groups.Add(placeholderGroup);

					placeholderGroup.AddObject(extractedParameter.InstanceGuid);

					if (isInputSet)
						extractedOldParameters.Add(extractedParameter);
				}
			}

			// Extracted inputs are centred, hidden from preview and moved 100 units to the left of
			// their original pivot.
			if (isInputSet)
			{
				document.AlignObjects(GH_Align.Center, GH_Distribute.None, extractedOldParameters);
				foreach (IGH_DocumentObject extractedParameter in extractedOldParameters)
				{
					IGH_PreviewObject preview = extractedParameter as IGH_PreviewObject;
					if (preview != null)
						preview.Hidden = true;
					extractedParameter.Attributes.Pivot = new PointF(extractedParameter.Attributes.Pivot.X - 100, extractedParameter.Attributes.Pivot.Y);
				}
			}

			return extractedOldParameters;
		}

		private string Delete()
		{
			GH_Document document = ObsoleteComponent.GetDocument();
			if (document == null)
				return $"[MIGRATION] The component '{ObsoleteComponent.Name}' was not deleted, because it does not belong to the document.";

			// The component is removed even if extraction or grouping failed, because the
			// non-short-circuit & below still calls RemoveObject; only the returned message
			// reflects the failure.
			bool success = TryExtractParameters(document, out List<IGH_DocumentObject> obsoleteComponentParameters, out List<IGH_DocumentObject> extractedParameters);
			success &= CreatePlaceholder(document, ref extractedParameters);

			document.UndoUtil.RecordAddObjectEvent("Obsolete Component Placeholder", extractedParameters);
			document.UndoUtil.RecordRemoveObjectEvent(ObsoleteComponent.Component.Name, ObsoleteComponent.Component);

			if (!(success & (ObsoleteComponent.GetDocument()?.RemoveObject(ObsoleteComponent.Component, false) ?? false)))
				return $"[MIGRATION] The component '{ObsoleteComponent.Name}' was failed to be deleted.";
			return $"[MIGRATION] The component '{ObsoleteComponent.Name}' was successfully deleted.";
		}

		private bool TryExtractParameters(GH_Document document, out List<IGH_DocumentObject> obsoleteComponentParameters, out List<IGH_DocumentObject> extractedParameters)
		{
			bool success = true;

			obsoleteComponentParameters = new List<IGH_DocumentObject>();
			extractedParameters = new List<IGH_DocumentObject>();

			List<IGH_DocumentObject> inputs = new List<IGH_DocumentObject>();
			foreach (VM_GrasshopperComponentParameter componentInput in ObsoleteComponent.Inputs)
			{
				bool extracted = TryExtractParameter(document, componentInput.Parameter, true, out IGH_Param extractedParameter);
				success &= extracted;
				if (!extracted)
				{
					NotifyParameterExtractionFailure(componentInput.Parameter, true);
					continue;
				}

				inputs.Add(extractedParameter);
				obsoleteComponentParameters.Add(componentInput.Parameter);
			}

			if (inputs.Count > 0)
			{
				// Extracted inputs are left-aligned and outputs are centred, each set distributed
				// vertically.
				document.AlignObjects(GH_Align.Left, GH_Distribute.Vertical, inputs);
				extractedParameters.AddRange(inputs);
			}

			inputs = new List<IGH_DocumentObject>();
			foreach (VM_GrasshopperComponentParameter componentOutput in ObsoleteComponent.Outputs)
			{
				bool extracted = TryExtractParameter(document, componentOutput.Parameter, true, out IGH_Param extractedParameter);
				success &= extracted;
				if (!extracted)
				{
					NotifyParameterExtractionFailure(componentOutput.Parameter, false);
					continue;
				}

				inputs.Add(extractedParameter);
				obsoleteComponentParameters.Add(componentOutput.Parameter);
			}

			if (inputs.Count > 0)
			{
				document.AlignObjects(GH_Align.Center, GH_Distribute.Vertical, inputs);
				extractedParameters.AddRange(inputs);
			}

			return success;
		}

		/// <summary>
		/// Copies a parameter by serializing it into an archive and deserializing it into a fresh
		/// instance of the same component type. The copy is placed at the original pivot, appended
		/// to the document, locked when disable is set, and wired like the original. Any failed
		/// step returns false.
		/// </summary>
		private static bool TryExtractParameter(GH_Document document, IGH_Param parameter, bool disable, out IGH_Param extracted)
		{
			extracted = null;
			GH_Archive serial = new GH_Archive();
			GH_FloatingParamAttributes sliderComponentBox;

			if (!serial.AppendObject(parameter, "Parameter"))
				return false;

			extracted = Instances.ComponentServer.EmitObject(parameter.ComponentGuid) as IGH_Param;
			if (extracted == null)
				return false;

			if (!serial.ExtractObject(extracted, "Parameter"))
				return false;

			// A new instance Guid stops the copy from sharing the original's identity in the
			// document.
			extracted.NewInstanceGuid();
			extracted.CreateAttributes();
			extracted.Attributes.Pivot = new PointF(parameter.Attributes.Pivot.X, parameter.Attributes.Pivot.Y);
			extracted.Attributes.ExpireLayout();

			if (!document.AddObject(extracted, false, int.MaxValue))
				return false;

			extracted.Attributes.Selected = false;
			extracted.Locked = disable;

			sliderComponentBox = extracted.Attributes as GH_FloatingParamAttributes;
			if (sliderComponentBox != null)
				sliderComponentBox.PerformLayout();

			// Sources restored from the archive are discarded, and the copy then takes the
			// original's live sources.
			extracted.RemoveAllSources();

			if (!parameter.SourceCount.Equals(0))
			{
				foreach (IGH_Param source in parameter.Sources)
					extracted.AddSource(source);
			}

			// Recipients of the original also receive the copy as an extra source; the original is
			// not disconnected here.
			foreach (IGH_Param recipient in parameter.Recipients)
				recipient.AddSource(extracted);
			return true;
		}

		private void NotifyParameterExtractionFailure(IGH_Param parameter, bool isInput)
		{
			string input = isInput ? @"input" : @"output";
			GrasshopperClient.Notify($"[MIGRATION] The component '{ObsoleteComponent.Name}' was not deleted properly: the {input} parameter '{parameter.Name}' could not be extracted.");
		}

		private static readonly Color _placeholderColor = Color.OrangeRed;

		private bool CreatePlaceholder(GH_Document document, ref List<IGH_DocumentObject> placeholderObjects)
		{
			// With nothing extracted, no group is created and the step counts as a success.
			if (placeholderObjects.Count < 1)
				return true;

			GH_Group placeholderGroup = new GH_Group { Colour = _placeholderColor, NickName = $"[DELETED] {ObsoleteComponent.Nickname}" };

			foreach (IGH_DocumentObject placeholderObject in placeholderObjects)
				placeholderGroup.AddObject(placeholderObject.InstanceGuid);

			// The group is appended to the caller's list only when it was added, so the following
			// undo record includes it.
			bool result = document.AddObject(placeholderGroup, false, int.MaxValue);
			if (result)
				placeholderObjects.Add(placeholderGroup);
			return result;
		}
	}
}
