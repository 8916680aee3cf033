/*
 * Runs a dynamic Grasshopper component whose work is an Overload executed by an engine, and hooks
 * that work into the base class's job lifecycle. JobInitialization debounces input changes before
 * recomputing. BeforeWork removes results shown by the previous run and completes any pending
 * deserialization. CreateTask and CreateFunction build an asynchronous or synchronous engine that
 * reports progress back to the component. AfterWork and the undo methods work on CachedObjects,
 * which maps an iteration index to a dictionary of parameter values, while Write saves the
 * overload, template, input wiring, catalog item and child window state.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Reflection;
using RENDALOR.UI.Display;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.ViewModels.Catalogs;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.UI.WPF.Helpers;
using Newtonsoft.Json;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.Render;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using UI = RENDALOR.TelteRa.Grasshopper1.UI;
using Brep = Rhino.Geometry.Brep;
using Curve = Rhino.Geometry.Curve;
using Mesh = Rhino.Geometry.Mesh;
using Point3d = Rhino.Geometry.Point3d;
using RhinoDoc = Rhino.RhinoDoc;
using Surface = Rhino.Geometry.Surface;
using Vector3d = Rhino.Geometry.Vector3d;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
public partial class GHC_Dynamic : GHC_BackgroundWorker<System.Object>, IGH_VariableParameterComponent, IGH_InitCodeAware
{
#region Methods (protected override)
protected override void JobInitialization(IGH_DataAccess io)
   {
      base.JobInitialization(io);

      // Debouncing applies only when no recompute is already running, a catalog instance exists,
      // its instances are initialized and either need no configuration or are complete, and inputs
      // have changed.
      if
      (
        !_isRecomputing
        &&
        CatalogItemInstance != null
        &&
        ( Attributes is UI.GHCA_Catalog catalogAttributes )
        &&
        catalogAttributes.ConfigurableItemViewModel.Instances.IsInitialized
        &&
        (
          !catalogAttributes.ConfigurableItemViewModel.Instances.IsConfigurationRequired
          ||
          catalogAttributes.ConfigurableItemViewModel.Instances.IsComplete
        )
        &&
        InputsChanged
      )
      {
         // Captured because InputsChanged is cleared below before the delayed action runs, and the
         // action restores it so the recompute still sees the change.
         var inputsChanged = InputsChanged;

         // The recompute started by the debounce itself arrives with _isDebounced set, so it skips
         // this branch and proceeds with the work.
         if (inputsChanged && !_isDebounced)
         {
            _debounceDispatcher.Debounce
            (
               interval: _debounceDelay,
               action:   (object ignored) =>
                  {
                     // Set before Recompute so the next JobInitialization lets that run through
                     // instead of debouncing again.
                     _isDebounced = true;
                     InputsChanged = inputsChanged;
                     Recompute();
                  }
            );

            InputsChanged = false;

            // Returning skips the reset of _isDebounced, so the flag stays clear until the delayed
            // recompute sets it.
            return;
         }
      }

      // Cleared after a debounced run passes through, so the next input change is debounced again.
      _isDebounced = false;
   }
#endregion

#region Methods (protected override)
protected override void BeforeWork()
{
   if (Visualized != null)
   {
      var displayManager = GrasshopperSession.Current.Visuals;

      // Visualized holds one entry per iteration, and each entry's values are collections of
      // displayed results. Null iterations are filtered out here.
      foreach ( var visualizedIterationDicts in
         Visualized.
            Values.
            Where(visualizedIteration => visualizedIteration != null).
            SelectMany(visualizedIteration => visualizedIteration.Values) )
      {
         // A null inner dictionary is skipped; the remaining iterations are still removed.
         if (visualizedIterationDicts == null)
            continue;

         foreach ( var result in visualizedIterationDicts )
            displayManager.Remove(result);
      }
   }

   // Finishing deserialization is deferred to the first run of work.
   if (_isDeserializationFinalizationRequired)
      FinalizeDeserialization();

   // With catalog attributes, the attributes handle BeforeWork and the base implementation is not
   // called.
   if (Attributes is UI.GHCA_Catalog catalogAttributes)
      catalogAttributes.BeforeWork();
   else
      base.BeforeWork();
}
#endregion

#region Methods (protected override)
protected override Task<System.Object> CreateTask(List<Object> arguments)
{
   return new Task<System.Object>
   (
      function: () =>
      {
         // The task is created unstarted, so the engine is built only when the caller starts it.
         var engine = OverloadExecutionEngineFactory.CreateAsync(this, Overload, arguments.ToArray());

         // The progress handler is attached before execution starts, so no updates are missed.
         engine.
            ProgressChanged +=
               (progressSender, newProgress) =>
               {
                  this.OnProgress(sender: progressSender, e: newProgress);
               };

         return ExecutionProxies.Executor.ExecuteFunctionAsync(engine);
      }
   );
}
#endregion

#region Methods (protected override)
protected override Func<object> CreateFunction(List<object> arguments)
{
   return () =>
   {
      // Synchronous counterpart of CreateTask, wired the same way.
      var engine =
         OverloadExecutionEngineFactory.CreateSynchronous(this, Overload, arguments.ToArray());

      engine.
         ProgressChanged +=
            (progressSender, newProgress) =>
            {
               this.OnProgress(sender: progressSender, e: newProgress);
            };

      return ExecutionProxies.Executor.ExecuteFunction(engine);
   };
}
#endregion

#region Methods (override)
private void OnProgress(System.Object sender, Double e)
{
   // Stores the engine's progress value, then raises the notification.
   NormalizedProgress = e;
   NotifyProgress();
}
#endregion

#region Methods (protected override)
/// <summary>
/// Left empty, so no per-job state is reset between jobs.
/// </summary>
protected override void ReinitializeJob()
   {
   }
#endregion

#region Methods (protected override)
protected override void AfterWork()
{
   if (Attributes is UI.GHCA_Catalog catalogAttributes)
      catalogAttributes.AfterWork();

   base.AfterWork();

   // When nothing ran and the component is unlocked, the cached results of every iteration are
   // undone if the overload supports undo.
   if (RunCount == 0 && !Locked && Overload.CanBeUndone)
      Undo();

   var document = OnPingDocument();

   if (ModifiesHostDocument)
   {
      // Only dictionary caches are scanned, and only values implementing IGH_DocumentModifier
      // receive AfterWork.
      foreach (var cachedIterationObj in CachedObjects.Values.OfType<Dictionary<ParameterSignature, object>>())
         foreach (IGH_DocumentModifier documentModifier in cachedIterationObj.Values.OfType<IGH_DocumentModifier>())
            documentModifier.AfterWork(document, this);
   }
}
#endregion

#region Methods (protected override)
protected override void OnComponentChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
{
   base.OnComponentChanged(sender, e);

   // Rewiring the inputs undoes the previous results.
   if (e.Type == GH_ObjectEventType.Sources)
   {
      if (!Locked && Overload.CanBeUndone)
         Undo();
   }
}
#endregion

#region Methods (protected virtual)
protected virtual void Undo()
{
   // Assumes the iteration keys run from 0 to Count-1. A missing key is skipped by TryGetValue.
   for (int iteration = 0; iteration < CachedObjects.Count; iteration++)
      UndoIteration(iteration);
}
#endregion

#region Methods (protected virtual)
protected virtual void UndoIteration(int iteration)
{
   if (CachedObjects.TryGetValue(iteration, out object cachedObj))
   {
      var cache = cachedObj as Dictionary<ParameterSignature, object>;

      if (cache == null)
         return;

      var displayManager = GrasshopperSession.Current.Visuals;

      // UndoMethod is invoked statically, with the cached values passed as arguments in dictionary
      // order. Any identifiables it returns are added back to the display.
      var undone = Overload.UndoMethod.Invoke(null, cache.Values.ToArray()) as IEnumerable<IIdentifiable>;

      if (undone != null)
         foreach (var item in undone)
            displayManager.Add(item, true);
   }
}
#endregion

#region Methods (public override)
   public override bool Write(GH_IWriter writer)
   {
      writer.SetGuid(GHC_Dynamic.OverloadSerializationKey, this.Overload.Id);

      if (!String.IsNullOrEmpty(this._nickname))
         // NOTE: Do not serialize: this._nickname.  The "NickName" property is written instead.
         writer.SetString(NicknameSerializationKey, this.NickName);

      writer.SetGuid(GHC_Dynamic.TemplateSerializationKey, this.Template.Id);

      for (var i = 0; i < Params.Input.Count; i++)
      {
         var source = Params.Input[i].Sources;

         for (var j = 0; j < source.Count; j++)
         {
            var param = source[j];
            // Each input connection is keyed "input|source". For example, the second source of the
            // first input is stored under "0|1" with that source's instance GUID.
            writer.SetGuid($"{i}|{j}", param.Attributes.DocObject.InstanceGuid);
         }
      }

      // The cast requires the attributes to be GHCA_Catalog whenever CatalogItem is set. The
      // stored value is the item type and id, joined by a comma.
      if (this.CatalogItem != null)
         writer.SetString
         (
            GHC_Dynamic.CatalogItemSerializationKey,
            ((UI.GHCA_Catalog)base.Attributes).CatalogItemType.ToString() + "," + this.CatalogItem.Id
         );

      var childWindow = base.Attributes as UI.IGHA_ChildWindow;

      // The view model is stored as compressed JSON bytes only when it is marked persistent.
      if (childWindow != null && childWindow.IsViewModelPersistent)
         writer.SetByteArray(GHC_Dynamic.ChildWindowViewModelSerializationKey, childWindow.ViewModel.SerializeJsonAndCompress());

      return base.Write(writer);
   }
#endregion
}
}
