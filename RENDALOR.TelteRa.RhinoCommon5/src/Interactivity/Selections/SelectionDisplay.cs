/*
 * Draws a set of selectable items and optional parent document objects in Rhino viewports, and
 * supplies the bounding box the display base class uses. Selection and Eligibles each hold items,
 * but only those that implement IRhinoSelectable are drawn or measured; replacing either one calls
 * ClearCache. ParentIdentities names document objects by Guid, and their geometry is looked up in
 * the active document both when drawing and when computing the box. When any parents are tracked,
 * the box comes only from their geometry; otherwise it is the union of the items' boxes. Parents
 * are drawn shaded after document objects, and items are drawn in the overlay pass.
 */
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.UI.Display;
using RENDALOR.UI.Interactivity.Selections;
using RENDALOR.Units.Length;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;


namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    using RENDALOR.Runtime.Converters;
    public class SelectionDisplay : RhinoDisplayBase
    {
        /// <summary>
        /// Both can be null, and every reader in this class checks for null before enumerating.
        /// </summary>
        private IEnumerable<ISelectable> _selection, _eligibles;
        private HashSet<Guid> _parents;

        /// <summary>
        /// Parent geometry keyed by document id. CacheParentsGeometry fills it, and it is emptied
        /// when ParentIdentities replaces an earlier non-null set.
        /// </summary>
        protected virtual Dictionary<Guid, GeometryBase> ParentGeometry { get; } = new Dictionary<Guid, GeometryBase>();

        public bool ShowParents { get; set; } = true;

        /// <summary>
        /// Every argument is optional. enabled goes to the base class, and the assignments run the
        /// property setters just as any later assignment would.
        /// </summary>
        public SelectionDisplay(IEnumerable<ISelectable> selection=null, IEnumerable<ISelectable> eligibles=null, HashSet<Guid> parentIdentities=null, bool enabled=false) : base(enabled)
        {
            Selection = selection;
            Eligibles = eligibles;
            ParentIdentities = parentIdentities;
        }

        public virtual IEnumerable<ISelectable> Selection
        {
            get => _selection;
            set
            {
                _selection = value;
                ClearCache();
            }
        }

        public virtual IEnumerable<ISelectable> Eligibles
        {
            get => _eligibles;
            set
            {
                _eligibles = value;
                ClearCache();
            }
        }

        public virtual HashSet<Guid> ParentIdentities
        {
            get => _parents;
            set
            {
                // Cached geometry is cleared only when an earlier set existed, so the first
                // assignment has nothing to clear.
                if (_parents != null)
                {
                    ParentGeometry.Clear();
                }

                _parents = value;
            }
        }

        /// <summary>
        /// The Selection and Eligibles setters call this. It drops the stored BoundingBox but
        /// leaves ParentGeometry as it is.
        /// </summary>
        protected virtual void ClearCache()
        {
            BoundingBox = null;
        }

        protected virtual void CacheParentsGeometry()
        {
            // Each id is looked up again on every call, so the geometry reflects the object's
            // current state. Ids with no matching object are skipped and keep any earlier cache
            // entry.
            var doc = RhinoDoc.ActiveDoc;

            foreach (var id in ParentIdentities)
            {
                var item = doc.Objects.Find(id);

                if (item is null)
                    continue;

                ParentGeometry[id] = item.Geometry;
            }
        }

        /// <summary>
        /// Parents are included, so whenever any are tracked the box covers only parent geometry.
        /// </summary>
        protected internal override BoundingBox GetBoundingBox()
        {
            return GetBoundingBox(true);
        }

        protected internal BoundingBox GetBoundingBox(bool includeParents)
        {
            // A padding of 0.001 m, converted to a double by Converter, is added on every side of
            // each box before the union.
            var tolerance = Converter<m, double>.From((m)0.001);

            BoundingBox? box = null;

            // Parent geometry sets the box whenever at least one parent is tracked. In that case
            // it replaces the selection and eligibles entirely, and with no parents it falls
            // back to the items.
            if (includeParents && ParentIdentities?.Count > 0)
            {
                CacheParentsGeometry();
                foreach (var parent in ParentGeometry)
                {
                    // Passing false requests a fast, non-tight box, which can be larger than the
                    // geometry.
                    var geometry = parent.Value.GetBoundingBox(false);

                    if (!geometry.IsValid)
                        continue;

                    geometry.Inflate(tolerance);

                    // The first valid box starts the result, and each later box is unioned into
                    // it. For example, boxes spanning x 0..1 and 2..3 with padding t give x from
                    // -t to 3+t.
                    if (!box.HasValue)
                    {
                        box = geometry;
                    }
                    else
                    {
                        geometry.Union(box.Value);
                        box = geometry;
                    }
                }

                // The result is Empty when no parent resolves to valid geometry, even if there are
                // items.
                return box ?? Rhino.Geometry.BoundingBox.Empty;
            }

            if (Selection != null)
            {
                // Items that do not implement IRhinoSelectable are ignored here and when drawing.
                foreach (var item in Selection.OfType<IRhinoSelectable>())
                {
                    var geometry = item.GetBoundingBox();

                    if (!geometry.IsValid)
                        continue;

                    geometry.Inflate(tolerance);

                    if (!box.HasValue)
                    {
                        box = geometry;
                    }
                    else
                    {
                        geometry.Union(box.Value);
                        box = geometry;
                    }
                }
            }

            // Eligibles widen the same box as the selection, so the result covers both sets.
            if (Eligibles != null)
            {
                foreach (var item in Eligibles.OfType<IRhinoSelectable>())
                {
                    var geometry = item.GetBoundingBox();

                    if (!geometry.IsValid)
                        continue;

                    geometry.Inflate(tolerance);

                    if (!box.HasValue)
                    {
                        box = geometry;
                    }
                    else
                    {
                        geometry.Union(box.Value);
                        box = geometry;
                    }
                }
            }

            return box ?? Rhino.Geometry.BoundingBox.Empty;
        }
        protected override void PostDrawObjects(DrawEventArgs e)
        {
            // With no parents tracked, this pass draws nothing.
            if (ParentIdentities == null || ParentIdentities.Count < 1)
                return;

            var doc = RhinoDoc.ActiveDoc;

            var pColor = DisplaySettings.Current.MediumColor;
            var pMaterial = RhinoDisplaySettings.Current.DefaultMaterial;

            // ShowParents only turns off parent drawing; the bounding box still includes parents.
            if (ShowParents)
            {
                foreach (var parent in ParentIdentities)
                {
                    // Each parent is looked up again on every frame instead of being read from
                    // ParentGeometry, so deleted objects are skipped.
                    var item = doc.Objects.Find(parent);

                    if (item is null)
                        continue;

                    DisplayHelpers.Draw(
                        e.Display,
                        item.Geometry,
                        false,
                        null,
                        null,
                        null,
                        null,
                        pColor,
                        pMaterial,
                        true,
                        false);
                }
            }
        }
        protected override void DrawOverlay(DrawEventArgs e)
        {
            var display = e.Display;

            if (Selection != null)
                foreach (var item in Selection.OfType<IRhinoSelectable>())
                {
                    item.Display(display);
                    // Hover is reset right after each item is drawn, so a hover highlight lasts a
                    // single redraw unless IsHovered is set again before the next one.
                    item.IsHovered = false;
                }

            if (Eligibles != null)
                foreach (var item in Eligibles.OfType<IRhinoSelectable>())
                {
                    item.Display(display);
                    item.IsHovered = false;
                }
        }
    }
}
