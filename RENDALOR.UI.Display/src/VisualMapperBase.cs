/*
 * Builds visuals for displayed objects and caches one visual per object, looking up visual types
 * in a static registry shared by every mapper. Register fills that registry. Add resolves a type,
 * creates the visual through CreateVisualInstance, caches it and raises CollectionChanged. Remove
 * runs the visual's removal steps, drops it from the cache, notifies subscribers and disposes it.
 * Dispose detaches all handlers and then calls Clear.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RENDALOR.Diagnosis;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using static RENDALOR.Helpers.CollectionHelpers;
using static RENDALOR.Helpers.New;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.UI.Display {
    public abstract class VisualMapperBase : IVisualMapper, IDisposable {

        #region Individually Cached RENDALOR.UI.Primitives.IVisuals

        public virtual double VisualPerformanceThreshold { get; } = 10;

        /// <summary>
        /// Keyed by the displayed object and holding at most one visual per object; Add writes
        /// entries and Remove deletes them.
        /// </summary>
        public ConcurrentDictionary<IIdentifiable, IVisual> Cache { get; } =
            new ConcurrentDictionary<IIdentifiable, IVisual>();

        #endregion

        #region Common State

        public event CollectionChangeEventHandler CollectionChanged;
        public event EventHandler                 Rendered;
        public ReferencedVisualManager            ReferencedVisuals { get; protected set; }

        #endregion

        #region Clearing, Caching, Building, Invoking, and Updating

        public virtual void Clear() {
            // Removes diagnostics first, then actions, targets, mechanisms, graph edges and graph
            // vertices, then any remaining keys; ToList takes a snapshot of the keys because
            // Remove changes the cache while the loop runs.
            foreach (var diagnostic in Cache.Keys.OfType<Diagnostic>().ToList())
                Remove(diagnostic);
            foreach (var action in Cache.Keys.OfType<Action>().ToList())
                Remove(action);
            foreach (var target in Cache.Keys.OfType<Target>().ToList())
                Remove(target);
            foreach (var mechanism in Cache.Keys.OfType<Mechanism>().ToList())
                Remove(mechanism);
            foreach (var edge in Cache.Keys.OfType<IObjectGraphEdge>().ToList())
                Remove(edge);
            foreach (var vertex in Cache.Keys.OfType<IObjectGraphVertex>().ToList())
                Remove(vertex);
            foreach (var obj in Cache.Keys.ToList())
                Remove(obj);
            foreach (var obj in Cache.Keys.ToList())
                Remove(obj);
            // The null check skips this step when no ReferencedVisualManager has been assigned.
            ReferencedVisuals?.Register.Clear();
        }

        public virtual void InvokeRendered() => Rendered?.Invoke(this, null);

        /// <summary>
        /// The registry is static, so a mapping applies to every mapper, and a later call for the
        /// same object type overwrites the earlier one. When visualType does not implement IVisual,
        /// the method registers nothing and returns false.
        /// </summary>
        public static bool Register(Type visualType, Type[] objectTypes) {
            if (!VisualInterfaceType.IsAssignableFrom(visualType))
                return false;
            foreach (var t in objectTypes)
                VisualTypes[t] = visualType;
            return true;
        }

        public bool Add(IIdentifiable @object, bool replace) {
            // An existing non-null visual is kept and counts as success unless replace is set.
            if (TryGetVisual(@object, out var visual) && visual != null && !replace)
                return true;
            if (replace)
                Remove(@object);
            visual = CreateVisualInstance(@object);
            // Null means either that no visual type was found or that TrySetRepresentedObject
            // rejected the object.
            if (visual == null)
                return false;
            Cache[@object] = visual;
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, visual));
            return true;
        }

        /// <summary>
        /// Creates an instance of the IVisual implementation corresponding to the displayed object.
        /// </summary>
        /// <param name="object">Object that will be represented</param>
        /// <returns>Instance of IVisual, or null if the type of object is not registered</returns>
        public IVisual CreateVisualInstance(IIdentifiable @object) {
            var  objectType = @object.GetType();
            IVisual visual  = null;
            if (TryFindVisualType(objectType, out var visualType)) {
                // Saves the resolved visual type under the concrete object type so later lookups
                // find it directly.
                VisualTypes[objectType] = visualType;
                visual                  = (IVisual) Instance(visualType);
                if (!visual.TrySetRepresentedObject(this, @object))
                    visual = null;
            }
            return visual;
        }

        protected virtual bool TryFindVisualType(Type objectType, out Type visualType) {
            visualType = VisualTypes.LookForType(objectType, true, true);
            return visualType != null;
        }

        public bool Remove(IIdentifiable @object) {
            // Skips a visual whose removal is already under way, so removal is not entered twice.
            if (!TryGetVisual(@object, out var visual) || visual.IsBeingRemoved)
                return false;
            // The non-short-circuit & runs all three steps even if one returns false; the result
            // is true only when every step succeeds.
            var result = visual.InitializeRemoval() & Cache.TryRemove(@object, out visual) & visual.FinalizeRemoval();
            if (!IsBeingDisposed)
                CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, visual));
            if (visual is IDisposable d)
                d.Dispose();
            return result;
        }

        public bool TryGetVisual(IIdentifiable @object, out IVisual visual) {
            // A null object throws here instead of returning false, so Add and Remove also throw
            // for null.
            if (@object == null)
                throw new ArgumentNullException(
                    nameof(@object),
                    $"The visual representation of the object was not found.");
            return Cache.TryGetValue(@object, out visual);
        }

        public static ConcurrentDictionary<Type, Type> VisualTypes { get; } = new ConcurrentDictionary<Type, Type>();

        private static readonly Type VisualInterfaceType = typeof(IVisual);

        #endregion

        #region IDisposable

        protected bool IsBeingDisposed;

        public void Dispose() {
            if (IsBeingDisposed)
                return;
            // Because the flag is set before cleanup, a second Dispose returns at once and the
            // Remove calls made by Clear raise no notifications.
            IsBeingDisposed = true;
            Dispose(true);
        }

        protected virtual void Dispose(bool disposeManagedResources) {
            if (!disposeManagedResources)
                return;
            // Handlers are dropped before Clear so that subscribers receive no events during
            // teardown.
            CollectionChanged = null;
            Rendered          = null;

            Clear();
        }
        #endregion
    }
}
