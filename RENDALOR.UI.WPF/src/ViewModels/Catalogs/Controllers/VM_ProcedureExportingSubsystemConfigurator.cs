using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using GongSolutions.Wpf.DragDrop;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Graphs;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Executors;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers;

/// <summary>
/// Configuration ViewModel that allows the selection of
/// procedures to export.
/// </summary>
[DataContract]
public class VM_ProcedureExportingSubsystemConfigurator
   : VM_ControllerSubsystemConfigurator, IDropTarget
{
   /// <summary>
   /// Gets the export settings for a specific procedure view model.
   /// </summary>
   [DataMember]
   [Browsable(false)]
   public ObservableCollection<VM_ProcedureExportSettings> ProcedureSettings
   {
      get => procedureSettings;
      private set
      {
         if (Equals(procedureSettings, value))
            return;

         procedureSettings = value;
         OnPropertyChanged(nameof(HasProcedures));
         OnPropertyChanged(nameof(ProcedureSettings));
      }
   }

   /// <summary>
   /// Gets whether any procedures are present.
   /// </summary>
   [Browsable(false)]
   public bool HasProcedures
      => ProcedureSettings?.Count > 0;

   /// <inheritdoc />
   [Browsable(false)]
   public override bool IsComplete => true;

   /// <summary>
   /// Gets the <see cref="ProcedureManager"/>
   /// for the <see cref="Controller"/>.
   /// </summary>
   private ProcedureManager ProcedureManager
      => ((RobotController)Controller).ProcedureManager;

   /// <inheritdoc />
   public override bool Initialize(object configured, bool invalidate = true)
   {
      bool result = base.Initialize(configured, invalidate);

      if (!result || Controller is null)
         return result;

      var procedureManager = ProcedureManager;
      var procedures = procedureManager.Procedures;
      var existingProcedureSettings = new Dictionary<Identifier, VM_ProcedureExportSettings>();
      int index = 0;

      // browse the managed procedures
      foreach (var settings in ProcedureSettings.Concat(ProcedureSettings.SelectMany(p => p.Children)).OrderBy(s => s.ProcedureIndex).ToList())
      {
         Procedure? procedure;

         // settings without a procedure: wrap the procedure at the same index
         if (settings.Procedure is null && procedures.Count > index)
         {
            procedure = procedures[index];
            settings.Procedure = procedure;
            settings.ProcedureIndex = index;
         }
         else
         {
            // Otherwise match by identity; a procedure no longer held by the manager yields null
            // and its settings are dropped.
            procedure = procedures.FirstOrDefault(p => Equals(p.Identity, settings.Procedure?.Identity));
         }

         // store the vm for later, if necessary
         if (procedure is not null)
            existingProcedureSettings[procedure.Identity] = settings;

         // Every visited entry leaves the top level; only those stored in the dictionary are added
         // back below.
         ProcedureSettings.Remove(settings);

         // advance the index
         index++;
      }

      // no procedures present: nothing to export
      if (procedureManager.Procedures.Count <= 0)
         return false;

      index = 0;

      // walk through the procedures to create view models
      while (index < procedureManager.Procedures.Count)
      {
         var procedure = procedureManager.Procedures[index];

         // Reuse the matched view model so user choices and parent links survive; wrap only
         // procedures without one.
         if (!existingProcedureSettings.TryGetValue(procedure.Identity, out var vm))
            existingProcedureSettings[procedure.Identity] = vm = Wrap(procedure, index, GetExistingSettingsFor(procedure));

         // Children are rebuilt from each entry's Parent below, so stale child lists are cleared
         // first to avoid duplicates.
         vm.Children.Clear();

         index++;
      }

      // add all procedures
      foreach (var procedureWithParentVM in existingProcedureSettings)
      {
         // Placement follows each entry's Parent; a parent must itself be in the dictionary for
         // its children to be shown under a listed entry.
         if (procedureWithParentVM.Value.Parent is not null && !existingProcedureSettings.ContainsValue(procedureWithParentVM.Value.Parent))
            procedureWithParentVM.Value.Parent = null;

         if (procedureWithParentVM.Value.Parent is null)
            ProcedureSettings.Add(procedureWithParentVM.Value);
         else
            procedureWithParentVM.Value.Parent.Children.Add(procedureWithParentVM.Value);
      }

      return result;
   }

   /// <summary>
   /// Overridable: wraps a procedure with a viewmodel.
   /// </summary>
   /// <param name="procedure">The procedure to wrap.</param>
   /// <param name="index">The procedure index.</param>
   /// <param name="settings">The settings associated with the procedure, if any.</param>
   /// <returns>A viewmodel that wraps the procedure.</returns>
   protected virtual VM_ProcedureExportSettings Wrap(Procedure procedure, int index, ProcedureExportSettingsBase? settings)
   {
      return new VM_ProcedureExportSettings(procedure, index, settings);
   }

   /// <summary>
   /// Overridable: unwrap procedure export settings.
   /// </summary>
   /// <param name="viewModel">The viewmodel containing settings to unwrap.</param>
   /// <returns>The settings instance wrapped by the view model.</returns>
   protected virtual ProcedureExportSettingsBase? Unwrap(VM_ProcedureExportSettings viewModel)
   {
      // default always returns default, as no settings are available
      return default;
   }

   /// <summary>
   /// Invoked whenever the procedures of a <see cref="IProcedureExportingSubsystem.ProcedureManager"/>
   /// changes.
   /// </summary>
   /// <param name="sender">The procedure collection.</param>
   /// <param name="e">Event arguments.</param>
   protected virtual void OnProceduresChanged(object? sender, NotifyCollectionChangedEventArgs e)
   {
      var procedureManager = ProcedureManager;

      // A newly added procedure always lands at the top level, wrapped with any settings the
      // subsystem already holds for it.
      if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems?.Count > 0)
         foreach (var procedure in e.NewItems.OfType<Procedure>())
            ProcedureSettings.Add(Wrap(procedure, procedureManager.Procedures.IndexOf(procedure), GetExistingSettingsFor(procedure)));

      // Top-level and nested entries are searched by procedure identity; children of a removed
      // entry move to the top level.
      if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems?.Count > 0)
         foreach (var procedure in e.OldItems.OfType<Procedure>())
         {
            var removed = ProcedureSettings.Concat(ProcedureSettings.SelectMany(p => p.Children))
               .FirstOrDefault(p => Equals(p.Procedure?.Identity, procedure.Identity));

            if (removed is null)
               continue;

            foreach (var child in removed.Children.ToList())
               MoveProcedureSettings(child, null);

            ClearSettingsParent(removed);
         }

      // Raised by hand because the collection instance is unchanged, so the ProcedureSettings
      // setter does not fire.
      OnPropertyChanged(nameof(HasProcedures));
   }

   /// <inheritdoc />
   public void DragOver(IDropInfo dropInfo)
   {
      var targetItem = dropInfo.TargetItem as VM_ProcedureExportSettings;
      var data = dropInfo.Data as VM_ProcedureExportSettings;

      // Only entries with no children may be dragged, which keeps the hierarchy to one level of
      // nesting.
      if (data is null || !(data.Children?.Count < 1))
         return;

      // Dropping onto itself is allowed and means moving back to the top level.
      if (targetItem is not null && !Equals(data, targetItem) && !targetItem.AcceptsChildren)
         return;

      // Highlight means nesting into the target; Insert means placing at the top level.
      dropInfo.DropTargetAdorner = targetItem is not null ? DropTargetAdorners.Highlight : DropTargetAdorners.Insert;
      dropInfo.Effects = DragDropEffects.Move;
   }

   /// <inheritdoc />
   public void Drop(IDropInfo dropInfo)
   {
      var data = dropInfo.Data as VM_ProcedureExportSettings;

      if (data is not null)
         MoveProcedureSettings(data, dropInfo.TargetItem as VM_ProcedureExportSettings);
   }

   /// <summary>
   /// Moves a <paramref name="moved"/> <see cref="VM_ProcedureExportSettings"/>
   /// into another <see cref="VM_ProcedureExportSettings"/>.
   /// </summary>
   /// <param name="moved">The moved procedure settings.</param>
   /// <param name="to">The procedure settings into which to perform the move.</param>
   protected void MoveProcedureSettings(VM_ProcedureExportSettings moved, VM_ProcedureExportSettings? to)
   {
      // A drop on empty space or on itself detaches the entry and appends it at the end of the top
      // level.
      if (to is null || object.Equals(moved, to))
      {
         if (moved.Parent is not null)
            ClearSettingsParent(moved);
         else
            ProcedureSettings.Remove(moved);

         ProcedureSettings.Add(moved);
         return;
      }

      // Already under this parent: nothing to do.
      if (object.Equals(to, moved.Parent))
         return;

      // Targets that do not accept children leave the entry where it was.
      if (to.AcceptsChildren)
      {
         ClearSettingsParent(moved);
         to.Children.Add(moved);
         moved.Parent = to;
      }
   }

   /// <summary>
   /// Clears an object's parent by removing it
   /// </summary>
   /// <param name="settings">The settings whose parent is cleared.</param>
   private void ClearSettingsParent(VM_ProcedureExportSettings settings)
   {
      // An entry sits either in its parent's children or in the top-level list, never both, so
      // only one removal is needed.
      if (settings.Parent is not null)
      {
         settings.Parent.Children.Remove(settings);
         settings.Parent = null;
         return;
      }

      ProcedureSettings.Remove(settings);
   }

   /// <summary>
   /// When a <see cref="IProcedureExportingSubsystem"/> was
   /// serialized <i>including</i> its procedures, but only
   /// the <see cref="IProcedureExportingSubsystem.ProcedureSettings"/>,
   /// then we can attempt to fetch the settings of a given
   /// <see cref="Procedure"/> <paramref name="procedure"/>.
   /// </summary>
   /// <param name="procedure">The procedure identifier.</param>
   /// <returns>The settings associated with the procedure.</returns>
   private ProcedureExportSettingsBase? GetExistingSettingsFor(Procedure procedure)
   {
      ProcedureExportSettingsBase? settings = default;

      if (Subsystem is not IProcedureExportingSubsystem subsystem)
         return default;
      // Lookup is keyed by the procedure itself; a missing subsystem or entry yields null so Wrap
      // starts from defaults.
      if (!subsystem.ProcedureSettings.TryGetValue(procedure, out settings))
         return default;

      return settings;
   }

   /// <summary>
   /// Creates a <see cref="IControllerSubsystem"/> instance.
   /// </summary>
   /// <returns>The controller subsystem.</returns>
   public override IControllerSubsystem CreateSubsystemInstance()
   {
      // A base instance that is not an exporting subsystem yields null rather than a partly
      // configured one.
      if (base.CreateSubsystemInstance() is not IProcedureExportingSubsystem subsystem)
         return default;

      // wrap all procedures
      foreach (var settings in ProcedureSettings)
      {
         // Parents and their direct children are both registered flat; deeper levels are not
         // visited, which relies on the one-level nesting that DragOver enforces.
         subsystem.AddSettings(settings.Procedure, Unwrap(settings), true);

         foreach (var child in settings.Children)
            subsystem.AddSettings(child.Procedure, Unwrap(child), true);
      }

      return subsystem;
   }

   private ObservableCollection<VM_ProcedureExportSettings> procedureSettings = new();
}
