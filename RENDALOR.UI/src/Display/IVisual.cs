/*
 * Declares visuals, each wrapping one represented object with four colour roles, selection state
 * and a profiling stopwatch, and a mapper that creates visuals for identifiable objects, caches
 * them, and raises events when its collection changes or it renders. Adding, removing and finding
 * visuals all go through the mapper, keyed by the identifiable object. The generic IVisual<T>
 * narrows the represented object to one identifiable type.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using RENDALOR.UI.Shells;

namespace RENDALOR.UI.Display
{
    public interface IVisual : IEquatable<IVisual>
    {
        object Represented { get; }
        IVisualMapper Mapper { get; }

        Color FaintColor { get; set; }
        Color NeutralColor { get; set; }
        Color EmphasisColor { get; set; }
        Color AccentColor { get; set; }
        bool IsSelected { get; set; }
        bool IsBeingRemoved { get; }
        Stopwatch Profiler { get; }
        bool CanBeOptimized { get; }

        bool TrySetRepresentedObject(IVisualMapper mapper, object represented);
        bool TryOptimize(IShell parentShell);
        /// <summary>
        /// Removal is split into two bool-returning calls, InitializeRemoval and FinalizeRemoval,
        /// and IsBeingRemoved exposes the state between them.
        /// </summary>
        bool InitializeRemoval();
        bool FinalizeRemoval();
    }

    public interface IVisualMapper
    {
        event System.ComponentModel.CollectionChangeEventHandler CollectionChanged;
        event EventHandler Rendered;

        /// <summary>
        /// The cache is a ConcurrentDictionary, so single reads and writes on it can run from
        /// several threads without an outer lock.
        /// </summary>
        System.Collections.Concurrent.ConcurrentDictionary<IIdentifiable, IVisual> Cache { get; }
        double VisualPerformanceThreshold { get; }
        
        IVisual CreateVisualInstance(IIdentifiable @object);

        /// <summary>
        /// The replace flag decides what Add does when the object is already mapped.
        /// </summary>
        bool Add(IIdentifiable @object, bool replace);
        bool Remove(IIdentifiable @object);

        void Clear();

        bool TryGetVisual(IIdentifiable @object, out IVisual visual);
    }

    public interface IVisual<T> : IEquatable<IVisual>, IVisual where T : IIdentifiable
    {
        /// <summary>
        /// The new keyword hides the object-typed Represented, so code holding an IVisual sees
        /// object and code holding IVisual&lt;T&gt; sees T.
        /// </summary>
        new T Represented { get; }

        bool TrySetRepresentedObject(IVisualMapper mapper, T represented);
    }
}
