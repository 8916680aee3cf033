/*
 * Provides the base for visuals placed at a plane, with per-axis frame colors and a frame size
 * read from the current display settings. It also provides a manager that walks the session's
 * object graph from a reference to refresh or clear the visuals below it. The manager finds each
 * vertex's visual through its mapper and acts only on visuals of the matching kind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using In = RENDALOR.Motion.Settings.Target;
using RENDALOR.UI.Display;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects;
using RENDALOR.Units.Length;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals
{
    public abstract class LocatedVisual<T> : RhinoVisual<T>, IRhinoLocatedVisual
        where T : IIdentifiable
    {
        #region Properties
        #region Visual properties
        private Color? _xColor;
        public Color XColor
        {
            // A selected visual draws every axis in FaintColor. Otherwise the stored color is
            // used; it is filled from DisplaySettings.Current on the first read and then kept, so
            // later changes to the settings are not picked up.
            get
            {
                return IsSelected
                    ? FaintColor
                    : (_xColor ?? (_xColor = DisplaySettings.Current.XAxisColor)).Value;
            }
            set
            {
                // When not selected, the field is assigned before AxesColors is touched, so an
                // array built here for the first time already holds the new color.
                _xColor = value;
                AxesColors[0] = _xColor.Value;
            }
        }

        private Color? _yColor;
        public Color YColor
        {
            get
            {
                return IsSelected
                    ? FaintColor
                    : (_yColor ?? (_yColor = DisplaySettings.Current.YAxisColor)).Value;
            }
            set
            {
                _yColor = value;
                AxesColors[1] = _yColor.Value;
            }
        }

        private Color? _zColor;
        public Color ZColor
        {
            get
            {
                return IsSelected
                    ? FaintColor
                    : (_zColor ?? (_zColor = DisplaySettings.Current.ZAxisColor)).Value;
            }
            set
            {
                _zColor = value;
                AxesColors[2] = _zColor.Value;
            }
        }

        /// <summary>
        /// Built once from the three getters in X, Y, Z order. After that it changes only when a
        /// setter writes its own index.
        /// </summary>
        protected Color[] AxesColors => _axesColors ?? (_axesColors = new[] { XColor, YColor, ZColor });
        private Color[] _axesColors;

        public virtual Plane Location { get; protected set; }
        #endregion //Visual properties
        #endregion //Properties

        #region Methods
        #region Protected methods
        protected m FrameSize => DisplaySettings.Current.TargetAxesLength.Value;

        /// <summary>
        /// The comparison fails for zero, negative and NaN lengths, so a configured value of 0 or
        /// -3 yields 0. Any positive value is divided by RhinoConverters.LengthFactor.
        /// </summary>
        protected double GetFrameSize()
        {
            return !(FrameSize.Value > default(double))
                ? default(double)
                : FrameSize.Value / RhinoConverters.LengthFactor;
        }
        #endregion //Protected methods

        #region Public methods
        #region General
        /// <summary>
        /// Location is reset before the base marks the cache invalid, so no earlier placement
        /// survives a cache clear.
        /// </summary>
        public override void ClearCache()
        {
            Location = new Plane();
            base.ClearCache();
        }
        #endregion// General
        #endregion //Public methods
        #endregion //Methods
    }

    public class RhinoReferencedVisualManager : ReferencedVisualManager
    {
        public RhinoReferencedVisualManager(IVisualMapper mapper)
        { Mapper = mapper; }
        /// <summary>
        /// Only PartVisual instances whose EnsureCache succeeds are refreshed. Vertices with no
        /// visual, or with a failing cache, are skipped.
        /// </summary>
        private readonly Action<IVisualMapper, IObjectGraphVertex> _refreshLocationAction = (mapper, vertex) =>
        {
            if (mapper.TryGetVisual(vertex, out var visual)
                && visual is PartVisual part
                && part.EnsureCache())
                part.RefreshLocation(false, true, null);
        };
        private readonly Action<IVisualMapper, IObjectGraphVertex> _clearCacheAction = (mapper, vertex) =>
        {
            if (mapper.TryGetVisual(vertex, out var visual)
                && visual is IRhinoReferencedVisual rhinoRefVis)
                rhinoRefVis.ClearCache();
        };

        /// <summary>
        /// The start reference gets the action only when includeReference is true; its descendants
        /// are always visited.
        /// </summary>
        public void RefreshLocationFrom(Reference from, bool includeReference = false)
        {
            var expiredEdges = new HashSet<IObjectGraphEdge>();
            if (includeReference)
                _refreshLocationAction(Mapper, from);
            ApplyToChildren(from, _refreshLocationAction, ref expiredEdges);
        }
        public void ClearCacheFrom(Reference from, bool includeReference = false)
        {
            var expiredEdges = new HashSet<IObjectGraphEdge>();
            if (includeReference)
                _clearCacheAction(Mapper, from);
            ApplyToChildren(from, _clearCacheAction, ref expiredEdges);
        }

        /// <summary>
        /// Depth-first walk over the out-edges of Session.Current.ObjectGraph. Each edge is
        /// recorded before recursing, so a cycle stops once its edges are used. A vertex reached
        /// through two different edges receives the action twice. ToList makes the loop enumerate a
        /// snapshot of the edges.
        /// </summary>
        protected void ApplyToChildren(IObjectGraphVertex vertex, Action<IVisualMapper, IObjectGraphVertex> action, ref HashSet<IObjectGraphEdge> expiredEdges)
        {
            if (!Session.Current.ObjectGraph.TryGetOutEdges(vertex, out var outEdges))
                return;
            if (expiredEdges == null)
                expiredEdges = new HashSet<IObjectGraphEdge>();
            foreach(var edge in outEdges.ToList())
            {
                if (!expiredEdges.Contains(edge))
                {
                    expiredEdges.Add(edge);
                    action(Mapper, edge.Target);
                    ApplyToChildren(edge.Target, action, ref expiredEdges);
                }
            }
        }
    }
}
