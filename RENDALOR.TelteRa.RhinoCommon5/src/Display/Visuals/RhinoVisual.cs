/*
 * Defines the Rhino base for visuals that build a cache before they draw through a
 * DisplayPipeline, and a mapper that owns a Rhino referenced-visual manager and a clipping box.
 * Each render call first goes through EnsureCache, which runs the subclass's Cache only while no
 * valid cache exists. Both steps swallow exceptions and report failure through their boolean
 * results. The clipping box starts as a cube from -1000 to 1000 on each axis and only grows.
 */
using In = RENDALOR.Motion.Settings.Target;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using System;
using System.Collections.Generic;
using System.Drawing;
using RENDALOR.UI.Display;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Shells;
using RENDALOR.Motion;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals
{
    public abstract class RhinoVisual<T> : VisualBase<T>, IRhinoVisual<T>, IDisposable
        where T : IIdentifiable
    {
        #region Properties
        #region Display colors
        internal const string VisualPropertiesSuite = "b90ea0b2-1bf8-418a-828d-0757045bd68e";
        /// <summary>
        /// Until a value is set, each of these colors falls back to DisplaySettings.Current on
        /// every read, so settings changes reach visuals that have no override.
        /// </summary>
        private Color? _faintColor;
        public override Color FaintColor
        {
            get
            {
                return _faintColor ?? DisplaySettings.Current.FaintColor;
            }
            set
            {
                _faintColor = value;
            }
        }

        private Color? _neutralColor;
        public override Color NeutralColor
        {
            get
            {
                return _neutralColor ?? DisplaySettings.Current.MediumColor;
            }
            set
            {
                _neutralColor = value;
            }
        }

        private Color? _emphasisColor;
        public override Color EmphasisColor
        {
            get
            {
                return _emphasisColor ?? DisplaySettings.Current.StrongColor;
            }
            set
            {
                _emphasisColor = value;
            }
        }

        private Color? _accentColor;
        public override Color AccentColor
        {
            get
            {
                return _accentColor ?? DisplaySettings.Current.AccentColor;
            }
            set
            {
                _accentColor = value;
            }
        }
        #endregion Display colors

        public bool IsCached { get; protected set; }
        public bool IsCacheUpdating { get; protected set; }

        protected bool IsRepresentedObjectCacheExpiring;
        #endregion //Properties

        #region Methods
        #region Public methods
        #region Caching
        public virtual void ClearCache()
        {
            IsCached = false;
        }

        public abstract bool Cache();

        /// <summary>
        /// Cache runs only while IsCached is false. If Cache throws, the exception is discarded and
        /// IsCached stays false. IsCacheUpdating is true only for the duration of that call.
        /// </summary>
        public virtual bool EnsureCache()
        {
            if (!IsCached)
            {
                try
                {
                    IsCacheUpdating = true;
                    IsCached = Cache();
                }
                catch (Exception) { }
                finally { IsCacheUpdating = false; }
            }
            return IsCached;
        }
        #endregion

        /// <summary>
        /// The cache is cleared first, so the visual is left uncached when base removal proceeds.
        /// </summary>
        public override bool InitializeRemoval()
        {
            ClearCache();
            return base.InitializeRemoval();
        }

        /// <summary>
        /// Callers get a NotSupportedException rather than a false result.
        /// </summary>
        public override bool TryOptimize(IShell parentShell = null)
        {
            throw new NotSupportedException("This visual does not support optimization.");
        }

        #region Rendering
        /// <summary>
        /// Returns false without drawing while a cache rebuild is under way, which keeps a render
        /// started from inside Cache from re-entering it. It also returns false when drawing
        /// visuals is switched off in the settings. Exceptions from RenderWireframe are swallowed
        /// and reported as false.
        /// </summary>
        public virtual bool TryRenderWireframe(DisplayPipeline pipeline)
        {
            bool rendered = false;
            if (IsCacheUpdating || !DisplaySettings.Current.DrawVisuals)
                return false;
            if (EnsureCache())
            {
                try
                {
                    RenderWireframe(pipeline);
                    rendered = true;
                }
                catch (Exception) { }
            }
            return rendered;
        }

        protected abstract void RenderWireframe(DisplayPipeline pipeline);

        /// <summary>
        /// Uses the same guards and error handling as TryRenderWireframe. The material is passed
        /// through unchanged and may be null.
        /// </summary>
        public virtual bool TryRenderMeshes(DisplayPipeline pipeline, DisplayMaterial material = null)
        {
            bool rendered = false;
            if (IsCacheUpdating || !DisplaySettings.Current.DrawVisuals)
                return false;
            if (EnsureCache())
            {
                try
                {
                    RenderMeshes(pipeline, material);
                    rendered = true;
                }
                catch(Exception) { }
            }
            return rendered;
        }

        protected abstract void RenderMeshes(DisplayPipeline pipeline, DisplayMaterial material = null);
        #endregion //Rendering

        public virtual void Dispose()
        {

        }
        #endregion //Public methods
        #endregion //Methods
    }

    public class RhinoVisualMapper : VisualMapperBase
    {
        #region Properties
        public Rhino.Geometry.BoundingBox ClippingBox { get; set; } = new Rhino.Geometry.BoundingBox(-1000, -1000, -1000, 1000, 1000, 1000);
        #endregion //Properties

        #region Constructors
        /// <summary>
        /// The manager looks visuals up through this same mapper.
        /// </summary>
        public RhinoVisualMapper()
        {
            ReferencedVisuals = new RhinoReferencedVisualManager(this);
        }
        #endregion //Constructors

        #region Methods
        #region Public methods
        /// <summary>
        /// Null or empty input leaves the box unchanged. Otherwise the bounding box of each
        /// non-null mesh is merged in, so the box only grows. For example, the default box plus a
        /// mesh reaching x = 1500 ends with Max.X = 1500.
        /// </summary>
        public void UpdateClippingBox(List<Rhino.Geometry.Mesh> meshes)
        {
            var boundingBox = new Rhino.Geometry.BoundingBox(ClippingBox.Min, ClippingBox.Max);
            if (meshes == null || meshes.Count <= default(int))
                return;
            foreach (var mesh in meshes.Where(m => m != null))
                boundingBox.Union(mesh.GetBoundingBox(false));
            boundingBox.Union(ClippingBox);
            ClippingBox = boundingBox;
        }
        /// <summary>
        /// Grows the box to cover every point as well as the previous box.
        /// </summary>
        public void UpdateClippingBox(List<Rhino.Geometry.Point3d> points)
        {
            var boundingBox = new Rhino.Geometry.BoundingBox();
            foreach (var point in points)
                boundingBox.Union(point);
            boundingBox.Union(ClippingBox);
            ClippingBox = boundingBox;
        }
        #endregion //Public methods
        #endregion //Methods
    }
}
