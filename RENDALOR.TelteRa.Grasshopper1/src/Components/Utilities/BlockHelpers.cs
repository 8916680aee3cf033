using Grasshopper;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.UI.WPF.ViewModels.Logging;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Utilities
{
    /// <summary>
    /// Helpers methods for the RENDALOR.TelteRa.Grasshopper1.Components.Block.Helpers category of components.
    /// </summary>
    public static class BlockHelpers
    {
        /// <summary>
        /// Unique GUID for the RENDALOR.TelteRa.Grasshopper1.Block.Helpers BlockHelpers suite.
        /// </summary>
        public const string BlockHelperSuite = "{FE4ECAC8-8A33-47A1-BCAC-1D1B21180277}";
        /// <summary>
        /// Unique GUID for the BlockExplode set.
        /// </summary>
        public const string BlockExplodeSet = "{6E58B13A-2D72-4B92-918B-F6AC123B28BA}";

        /// <summary>
        /// Explodes a block reference object into its indiviual parts and returns a new block instance.
        /// </summary>
        /// <param name="generateBbox">If TRUE, will generate a corresponding bounding box.</param>
        /// <param name="maxNesting">The maximum depth to which objects should be exploded (if nested blocks are encountered).</param>
        /// <param name="block">The block to explode.</param>
        /// <param name="maxBranches">A cap on the resulting branches from exploding.</param>
        /// <param name="bake">Whether to bake the exploded geometry to Rhino or only explode to Grasshopper.</param>
        /// <param name="explode">Should explode?</param>
        /// <param name="geometry">The geometry resulting from exploding the block instance.</param>
        /// <param name="bbox">The bounding box resulting from exploding the block instance.</param>
        /// <param name="plane">The block plane's resulting from exploding the block instance.</param>
        /// <param name="transform">The instance transforms resulting from exploding the block instance.</param>
        /// <param name="docObject">The document objects baked to rhino.</param>
        public static void ExplodeFrom(
            [Default(null)]InstanceObject block, 
            [Default(true)]bool generateBbox, 
            [Default(-1)]int maxNesting,
            [Default(-1)]int maxBranches,
            [Default(false)]bool bake,
            [Default(false)]bool explode,
            out DataTree<GeometryBase> geometry, out DataTree<BoundingBox> bbox, out DataTree<Plane> plane, out DataTree<Transform> transform, out DataTree<RhinoObject> docObject)
        {
            // When explode is false every output is set to null, so the component emits nothing
            // rather than empty trees.
            if (explode)
            {
                var document = RhinoDoc.ActiveDoc;
                var exploded = new System.Collections.Generic.List<RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.BlockHelpers.ExplodedBlock>();
                bbox = new DataTree<BoundingBox>();
                docObject = new DataTree<RhinoObject>();
                var indices = new System.Collections.Generic.List<int>();
                var names = new System.Collections.Generic.List<string>();

                InstanceObject blck = block;

                // With no block given, the first reference of the first instance definition that
                // has any references is used.
                if (block == null)
                {
                    blck = document.InstanceDefinitions.FirstOrDefault(definition => definition.GetReferences(0).Length > 0)?.GetReferences(0)
                        ?.FirstOrDefault();
                }

                // This is thrown both when a given block is null and when the document holds no
                // block references at all.
                if (blck == null)
                {
                    throw new System.ArgumentNullException($"No block to explode");
                }

                // Nesting and branch limits are passed through unchanged, with -1 as the default
                // for each.
                RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.BlockHelpers.ExplodeBlockRecursively(blck, null, ref exploded, document, null, names, indices, maxNesting, maxBranches, bake);

                plane = new DataTree<Plane>();
                transform = new DataTree<Transform>();
                geometry = new DataTree<GeometryBase>();
                System.Guid? id = null;
                Rhino.DocObjects.RhinoObject rhinoObject;
                GeometryBase geo = null;
                BoundingBox box;

                foreach (var part in exploded)
                {
                    // Each part's Indices become its tree path, so all five output trees share the
                    // same branch structure for a given part.
                    var path = new Grasshopper.Kernel.Data.GH_Path(part.Indices.ToArray());
                    geo = part.Geometry;
                    geometry.Add(geo, path);
                    id = part.RhinoObjectId;
                    // The plane is World XY moved by the part's transform, showing where the
                    // instance's local frame sits.
                    var partPlane = Plane.WorldXY;
                    partPlane.Transform(part.Transform);
                    transform.Add(part.Transform, path);
                    plane.Add(partPlane, path);
                    // A box is added only for parts that have geometry, so the box tree can hold
                    // fewer items than the geometry tree.
                    if (generateBbox && geo != null)
                    {
                        box = geo.GetBoundingBox(false);
                        bbox.Add(box, path);
                    }

                    // Parts without a document object id get no entry in the document object tree.
                    if (id.HasValue)
                    {
                        var objTable = document.Objects;
                        rhinoObject = objTable.Find(id.Value);

                        docObject.Add(rhinoObject, path);
                    }
                }
            }
            else
            {
                plane = null;
                bbox = null;
                transform = null;
                geometry = null;
                docObject = null;
            }
            
        }
    }

    public static class Log
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<VM_EventLogger, System.ComponentModel.PropertyChangedEventHandler> handlers =
            new System.Runtime.CompilerServices.ConditionalWeakTable<VM_EventLogger, System.ComponentModel.PropertyChangedEventHandler>();
        public static void Event(
            [Hidden] RENDALOR.UI.WPF.ViewModels.Editors.VM_EditorBase viewModel,
            [Hidden][Cached(false)]ref object previouslyMonitored,
            object emitter,
            out System.Collections.Generic.IList<object> log)
        {
            if (viewModel == null)
            {
                throw new RENDALOR.Alerts.ArgumentMissingAlert(
                    RENDALOR.Resources.AlertTopics.Argument,
                    RENDALOR.Alerts.AlertLevel.Warning,
                    "Log Initialization Failed",
                    "The log viewer is not initialized.");
            }

            // The view model is cast to the event logger type, so any other editor view model
            // throws here.
            var logVM = (VM_EventLogger)(object)viewModel;

            if (previouslyMonitored != null)
            {
                var previousMonitor = previouslyMonitored as System.ComponentModel.INotifyPropertyChanged;
                if (previousMonitor != null)
                {
                    // The handler this log recorded when the earlier object was subscribed is
                    // removed.
                    System.ComponentModel.PropertyChangedEventHandler previousHandler;
                    if (handlers.TryGetValue(logVM, out previousHandler))
                    {
                        previousMonitor.PropertyChanged -= previousHandler;
                        handlers.Remove(logVM);
                    }
                }
            }

            // The entries collection is returned as the log output even when there is no emitter.
            log = logVM.Entries;

            if (emitter == null)
            {
                return;
            }

            var monitor = emitter as System.ComponentModel.INotifyPropertyChanged;
            if (monitor != null)
            {
                // A handler is attached only when this log has no recorded handler, so
                // repeated runs with the same emitter do not stack handlers.
                System.ComponentModel.PropertyChangedEventHandler existingHandler;
                if (!handlers.TryGetValue(logVM, out existingHandler))
                {
                  System.ComponentModel.PropertyChangedEventHandler handler = (s, e) => { OnPropertyChanged(s, e, logVM); };
                  handlers.Add(logVM, handler);
                  monitor.PropertyChanged += handler;
                  previouslyMonitored = monitor;
                }
            }
        }

        private static void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e, VM_EventLogger vm)
        {
            // The property is read by reflection from its name; a change event with no name or no
            // matching public property logs no value.
            var value = string.IsNullOrEmpty(e.PropertyName) ? null : sender.GetType()
                .GetProperty(e.PropertyName)
                ?.GetValue(sender);

            // Each entry carries a local time stamp with milliseconds, for example "14:03:07.125
            // Width=10".
            vm.AddEntry($"{System.DateTime.Now:HH:mm:ss.fff} {e.PropertyName}={value}");
        }
    }
}
