/*
 * Base visual for object-graph vertices and edges drawn in Rhino. Binding rejects an object that
 * is not in the current session's object graph. Otherwise it expires the object's cache, binds
 * through the base class and records an initial plane. That plane is the world location for
 * locatable objects and the current Location for others. Both origins then widen the mapper's
 * clipping box. The render wrappers run only when visuals are enabled and the cache is ensured,
 * and they report whether drawing completed.
 */
using RENDALOR.Objects;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.UI.Display;
using RENDALOR.UI.Primitives;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
    using RENDALOR.Runtime.Converters;
    public abstract class ObjectGraphEntityVisual<T> : LocatedVisual<T>, IEquatable<IVisual>, IRhinoObjectGraphEntityVisual where T : class, IObjectGraphEntity
    {
        public override bool TrySetRepresentedObject(IVisualMapper mapper, T represented)
        {
            bool result = false;

            if (represented is IObjectGraphVertex vertex && !Session.Current.ObjectGraph.ContainsVertex(vertex))
            {
                return false;
            }

            // Vertices are checked with ContainsVertex. Edges are checked by scanning every edge
            // with Equals, so the cost grows with the edge count.
            if (represented is IObjectGraphEdge edge && !Session.Current.ObjectGraph.Edges.Any(e => e.Equals(edge)))
            {
                return false;
            }

            represented.ExpireCache();
            result = base.TrySetRepresentedObject(mapper, represented);

            if (!result)
            {
                return false;
            }

            if (Represented is ILocatable locatable)
            {

                try
                {
                    // Only alerts whose title contains "not connected" are caught and turn into a
                    // false result. Every other exception propagates, and the base binding above
                    // has already run.
                    InitialLocation = Converter<MatrixFrame, Plane>.From(locatable.LocationInWorld());
                }
                catch (RENDALOR.Alerts.ArgumentInvalidAlert alert) when (alert.Title.Contains("not connected"))
                {
                    //if the Self attachment point is not connected...
                    return false;
                }

            }
            else
            {
                InitialLocation = Location;
            }

            ((RhinoVisualMapper)mapper).UpdateClippingBox(new List<Point3d>{InitialLocation.Origin, Location.Origin});

            return result;
        }

        public override bool InitializeRemoval()
        {
            if (Represented is ILocatable locatable)
            {
                locatable.ExpireCache();
            }

            return base.InitializeRemoval();
        }

        public HashSet<Guid> ParentMechanismIdentities { get; } = new HashSet<Guid>();

        protected virtual bool CacheInitialLocation()
        {
            InitialLocation = Location;
            // Reports failure when Location equals the default Plane, for example a non-locatable
            // visual whose location was never set.
            return InitialLocation != default(Plane);
        }

        public override void ClearCache()
        {
            // Resetting InitialLocation here means it holds the default Plane until binding or
            // CacheInitialLocation sets it again.
            InitialLocation = default(Plane);
            base.ClearCache();
        }


        /// <summary>
        /// These fields cache the converted plane together with the frame it came from. The getter
        /// converts again only when LocationInWorld returns a frame that differs by object.Equals.
        /// </summary>
        private Plane _location;
        private MatrixFrame _lastLocation;
        public override Plane Location
        {
            get
            {
                if (Represented is ILocatable locatable)
                {
                    var locationCur = locatable.LocationInWorld();

                    if (!object.Equals(locationCur, _lastLocation))
                    {
                        _lastLocation = locationCur;
                        _location = Converter<MatrixFrame, Plane>.From(locationCur);
                    }
                }

                return _location;
            }
            protected set
            {
                // Writes are ignored for locatable objects, whose plane always comes from
                // LocationInWorld in the getter.
                if (Represented is ILocatable) return; //do not allow manual positioning of dependent visuals.
                _location = value;
            }
        }

        public Plane InitialLocation { get; private set; }

        public bool TryRenderWireframe(DisplayPipeline pipeline, bool neutral)
        {
            var drawn = false;

            // Returns false if visuals are disabled, EnsureCache fails, or the render throws.
            // Exceptions are swallowed, so the caller sees only false.
            if (DisplaySettings.Current.DrawVisuals && EnsureCache())
            {
                try
                {
                    RenderWireframe(pipeline, neutral);
                    drawn = true;
                }
                catch (Exception)
                {
                }
            }

            return drawn;
        }

        public bool TryRenderMeshes(DisplayPipeline pipeline, bool neutral, DisplayMaterial material = null)
        {
            var drawn = false;

            if (DisplaySettings.Current.DrawVisuals && EnsureCache())
            {
                try
                {
                    RenderMeshes(pipeline, neutral, material);
                    drawn = true;
                }
                catch (Exception)
                {
                }
            }

            return drawn;
        }

        /// <summary>
        /// The base-class render hooks forward with neutral set to false.
        /// </summary>
        protected override void RenderWireframe(DisplayPipeline pipeline)
        {
            RenderWireframe(pipeline, false);
        }

        protected override void RenderMeshes(DisplayPipeline pipeline, DisplayMaterial material = null)
        {
            RenderMeshes(pipeline, false, material);
        }

        /// <summary>
        /// Subclasses do the actual drawing; the Try wrappers call these directly with the caller's
        /// neutral flag.
        /// </summary>
        public abstract void RenderWireframe(DisplayPipeline pipeline, bool neutral);

        public abstract void RenderMeshes(DisplayPipeline pipeline, bool neutral,
            DisplayMaterial material = null);
    }
}
