/*
 * Keeps a Rhino display copy of a Part: its body is converted into two mesh lists, one placed at
 * the initial location and one moved to the current location, and both are drawn with per-mesh
 * materials next to a frame at the initial location. TrySetRepresentedObject builds both lists.
 * ClearCache marks the meshes stale, and Cache checks the locations and meshes, calling
 * RefreshLocation to rebuild whatever is stale. RefreshLocation moves the actuated meshes by the
 * plane-to-plane shift from the last position they reached. A reader-writer lock guards the mesh
 * lists: transforms take the write lock, while drawing and clipping-box updates take the read
 * lock, and each waits at most 60 ms and skips its work if the lock is not had.
 */
using RENDALOR.Display;
using RENDALOR.Objects;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Runtime.Converters;
using RENDALOR.UI;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;
using RENDALOR.UI.Shells;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using Rhino.Display;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
    [VisualAttribute(typeof(Part))]
    public class PartVisual : ObjectGraphVertexVisual<Part>
    {
        /// <summary>
        /// Set for the whole of RefreshLocation, so a call made while one is already running
        /// returns without doing anything.
        /// </summary>
        private bool _isRefreshing;
        /// <summary>
        /// Set while ThreadSafeTransform runs, so a second call made meanwhile returns at once.
        /// </summary>
        private bool _isTransformingMeshes;
        /// <summary>
        /// Copies the visual's state into out parameters. With a null visual, reference outputs are
        /// null and Plane outputs are the default Plane. Both body outputs are the visual's own
        /// lists, while the mechanism identities are copied into a new list.
        /// </summary>
        public static void GetProperties
        (
            [Default(null)] PartVisual visual,
            out Part represented,
            out Reference reference,
            out Plane initialLocation,
            out Plane location,
            out List<Mesh> neutralBody,
            out List<System.Guid> parentMechanismIdentities,
            out List<Mesh> actuatedBody,
            out Plane lastActuatedPosition,
            out Plane lastLocationKnownByChildren
        )
        {
            represented = visual?.Represented;
            reference = visual?.Reference;
            initialLocation = visual?.InitialLocation ?? new Plane();
            location = visual?.Location ?? new Plane();
            neutralBody = visual?.NeutralBody;
            parentMechanismIdentities = visual?.ParentMechanismIdentities.ToList();
            actuatedBody = visual?.ActuatedBody;
            lastActuatedPosition = visual?.LastActuatedPosition ?? new Plane();
            lastLocationKnownByChildren = visual?.LastLocationKnownByChildren ?? new Plane();
        }
        
        /// <summary>
        /// True only when the part had a valid body at TrySetRepresentedObject; it gates all mesh
        /// work and drawing.
        /// </summary>
        public bool HasBody { get; private set; }

        /// <summary>
        /// Body meshes placed at InitialLocation; they are drawn in the neutral pass.
        /// </summary>
        public List<Mesh> NeutralBody { get; private set; }

        /// <summary>
        /// Copies of NeutralBody moved to the current location; ThreadSafeTransform replaces
        /// entries with transformed duplicates.
        /// </summary>
        public List<Mesh> ActuatedBody { get; private set; }

        /// <summary>
        /// One material per body mesh, read in RenderMeshes with the same index as the mesh lists.
        /// </summary>
        public DisplayMaterial[] BodyMaterials { get; private set; }

        private ReaderWriterLockSlim MeshCacheLock { get; } = new ReaderWriterLockSlim();

        /// <summary>
        /// Plane at which ActuatedBody currently sits; every later shift is computed from it.
        /// </summary>
        private Plane LastActuatedPosition { get; set; }

        /// <summary>
        /// Set by ClearCache so that Cache treats the body as stale; cleared when RefreshLocation
        /// finishes.
        /// </summary>
        private bool MeshCacheUpdateRequested { get; set; }

        #region Visual Methods

        public override bool CanBeOptimized { get; protected set; } = true;
        
        /// <summary>
        /// Reports success without changing anything.
        /// </summary>
        public override bool TryOptimize(IShell parentShell = null)
        {
            return true;
        }

        public override bool TrySetRepresentedObject(IVisualMapper mapper, Part part)
        {
            // If the base rejects the part, this visual's body state is left as it was.
            if (!base.TrySetRepresentedObject(mapper, part)) return false;
            HasBody = part.Body != null && part.Body.IsValid;
            NeutralBody = HasBody ? part.Body.HighestResolution.Select(Converter<RENDALOR.Spatial.Mesh, Mesh>.From).ToList() : new List<Mesh>();
            // The converted meshes are taken as lying at WorldXY and are mapped onto
            // InitialLocation; the transform is skipped when the two planes already match.
            if (InitialLocation != Plane.WorldXY)
            { 
                var initialLocationTransform = Transform.PlaneToPlane(Plane.WorldXY, InitialLocation);
                foreach (var mesh in NeutralBody) mesh.TransformAndHeal(initialLocationTransform);
            }
            var location = Location;
            // When Location equals InitialLocation the shift is the identity, and the copies are
            // left where they are.
            var planeShift = Transform.PlaneToPlane(InitialLocation, location);
            bool doTransformMesh = planeShift != Transform.Identity;
            // Duplicates are made so that moving the actuated meshes never touches the neutral
            // ones.
            ActuatedBody = new List<Mesh>(NeutralBody.Count);
            foreach (var neutralMesh in NeutralBody)
            {
                var actuatedMesh = neutralMesh.DuplicateMesh();
                if (doTransformMesh) actuatedMesh.TransformAndHeal(planeShift);
                ActuatedBody.Add(actuatedMesh);
            }
            LastActuatedPosition = location;
            if (HasBody)
            {
                // A mesh without its own display style falls back to the current default material.
                BodyMaterials = part.Body.HighestResolution
                    .Select(b => b.DisplayStyle != null
                        ? Converter<MeshDisplayStyle, DisplayMaterial>.From(b.DisplayStyle)
                        : RhinoDisplaySettings.Current.DefaultMaterial).ToArray();
                // The mapper must be a RhinoVisualMapper, or the cast throws. The clipping box is
                // widened for both lists so that either pass fits inside it.
                var rhinoMapper = (RhinoVisualMapper)mapper;
                rhinoMapper.UpdateClippingBox(NeutralBody);
                rhinoMapper.UpdateClippingBox(ActuatedBody);
            }
            return true;
        }

        public override void ClearCache()
        {
            MeshCacheUpdateRequested = true;
            base.ClearCache();
        }

        public override bool Cache()
        {
            // If the read lock is not had within 60 ms, false is returned and nothing is repaired.
            if (!MeshCacheLock.TryEnterReadLock(60)) return false;
            bool initialLocationIsValid;
            bool locationIsValid;
            bool bodyIsValid;
            try
            {
                // A default Plane serves as the "not yet set" marker for both locations.
                initialLocationIsValid = InitialLocation != new Plane();
                locationIsValid = Location != new Plane();
                bodyIsValid = !MeshCacheUpdateRequested && (!HasBody || (AllValid(NeutralBody) && AllValid(ActuatedBody)));
            }
            finally
            {
                MeshCacheLock.ExitReadLock();
            }
            if (initialLocationIsValid && locationIsValid && bodyIsValid)
            {
                return true;
            }
            // Repairs run outside the read lock, because RefreshLocation may need the write lock.
            if (!initialLocationIsValid) CacheInitialLocation();
            if (!locationIsValid) Location = Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(Represented.LocationInWorld(false));
            if (!bodyIsValid) RefreshLocation(false, true);
            // Checked again after the repair, so false means the state is still incomplete.
            return InitialLocation != new Plane()
                && Location != new Plane()
                && (!HasBody || (AllValid(NeutralBody) && AllValid(ActuatedBody)));
        }

        public override void ReferenceMoved(Reference reference, Transform? toNewReferenceLocation)
        {
            // A part with any parent mechanism ignores reference moves here; any other part is
            // marked stale, and the next Cache call rebuilds it.
            if (ParentMechanismIdentities.Count > 0)
            {
                return;
            }
            ClearCache();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The optional location replaces Location as the target. resetCoreCache expires the Part's
        /// own cache, and resetClientCache first moves the meshes back to InitialLocation and
        /// rereads Location.
        /// </summary>
        public void RefreshLocation(bool resetCoreCache = false, bool resetClientCache = false, RENDALOR.Spatial.MatrixFrame location = null)
        {
            if (_isRefreshing) return;
            try
            {
                _isRefreshing = true;
                // Two copies are kept: lastActuatedPosition stays at the position before any
                // reset, for shifting children, while meshesPosition follows where the meshes
                // really are after a reset.
                var lastActuatedPosition = LastActuatedPosition;
                var meshesPosition = LastActuatedPosition;
                if (resetCoreCache) Represented.ExpireCache();
                if (resetClientCache)
                {
                    var initialLocationIsValid = InitialLocation != new Plane();
                    var locationSet = Location != new Plane();
                    // If the initial location cannot be cached, the method leaves early; the
                    // finally block still clears both flags.
                    if (!initialLocationIsValid && !CacheInitialLocation()) return;
                    if (!locationSet) Location = Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(Represented.LocationInWorld(false));
                    var toInitialLocation = Transform.PlaneToPlane(LastActuatedPosition, InitialLocation);
                    if (HasBody && toInitialLocation.IsValid && toInitialLocation != Transform.Identity)
                    {
                        ThreadSafeTransform(ActuatedBody, toInitialLocation, MeshCacheLock, InitialLocation);
                    }
                    else
                    {
                        LastActuatedPosition = InitialLocation;
                    }
                    meshesPosition = LastActuatedPosition;
                    Location = Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(Represented.LocationInWorld(false));
                    RefreshChildrenLocation(null);
                }
                var representedLocation = location == null ? Location : Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(location);
                // Children are shifted by the full move since the last refresh; for example, a
                // part that went from plane A to plane B passes PlaneToPlane(A, B).
                if (!representedLocation.Equals(lastActuatedPosition))
                {
                    RefreshChildrenLocation(Transform.PlaneToPlane(lastActuatedPosition, representedLocation));
                }
                // This compares with LastActuatedPosition, which a reset may have changed to
                // InitialLocation.
                if (representedLocation.Equals(LastActuatedPosition)) return;
                var objectShift = Transform.PlaneToPlane(meshesPosition, representedLocation);
                // If the body exists and the shift is a real move, the meshes are moved; otherwise
                // only the recorded position is updated.
                if (HasBody && objectShift.IsValid && objectShift != Transform.Identity)
                {
                    ThreadSafeTransform(
                        ActuatedBody,
                        objectShift,
                        MeshCacheLock,
                        representedLocation);
                }
                else
                {
                    LastActuatedPosition = representedLocation;
                }
                ThreadSafeUpdateClippingBox((RhinoVisualMapper) Mapper, ActuatedBody, MeshCacheLock);
            }
            finally
            {
                _isRefreshing = false;
                // Cleared on every exit, including the early returns.
                MeshCacheUpdateRequested = false;
            }
        }

        private static bool AllValid(List<Mesh> meshes)
        {
            // A null or invalid mesh fails the check, while an empty list passes.
            return !meshes.Any(mesh => mesh == null || !mesh.IsValid);
        }

        private void ThreadSafeTransform(List<Mesh> meshes, Transform transform, ReaderWriterLockSlim @lock, Plane actuatedLocation)
        {
            if (_isTransformingMeshes) return;
            // If the write lock is not had within 60 ms, nothing changes and LastActuatedPosition
            // keeps its old value, so the next refresh computes its shift from there.
            if (!@lock.TryEnterWriteLock(60)) return;
            try
            {
                _isTransformingMeshes = true;
                // Each iteration reads and writes only its own index, replacing the mesh with a
                // transformed duplicate.
                Parallel.For(0, meshes.Count, DefaultSettings.Current.ParallelOptions, nBody =>
                {
                    var mesh = meshes[nBody].DuplicateMesh();
                    mesh.Transform(transform);
                    // Degenerate faces are culled and the mesh compacted only when the moved mesh
                    // is valid.
                    if (mesh.IsValidWithLog(out string log))
                    {
                        mesh.Faces.CullDegenerateFaces();
                        mesh.Compact();
                    }
                    meshes[nBody] = mesh;
                });
                // Reached only when every mesh was moved without an exception; otherwise the
                // recorded position stays as it was.
                LastActuatedPosition = actuatedLocation;
            }
            catch(System.Exception)
            {
                // ignore, this shouldn't cause fatalities
            }
            finally
            {
                _isTransformingMeshes = false;
                @lock.ExitWriteLock();
            }
        }

        private static void ThreadSafeUpdateClippingBox(RhinoVisualMapper mapper, List<Mesh> meshes, ReaderWriterLockSlim @lock)
        {
            if (!@lock.TryEnterReadLock(60)) return;
            try
            {
                mapper.UpdateClippingBox(meshes);
            }
            finally
            {
                @lock.ExitReadLock();
            }
        }

        #endregion

        #region Rendering Methods

        public override void RenderWireframe(DisplayPipeline pipeline, bool neutral)
        {
            if (!neutral) return;
            var wireThickness = IsSelected ? 3 : 1;
            var frameSize = GetFrameSize() * 0.7;
            VisualHelpers.DrawFrameAxes(pipeline, InitialLocation, frameSize, wireThickness, wireThickness, wireThickness,
                XColor, YColor, ZColor);
        }

        public override void RenderMeshes(DisplayPipeline pipeline, bool neutral, DisplayMaterial material = null)
        {
            if (!HasBody) return;
            // If the read lock is not had within 60 ms, the body is not drawn in this frame.
            if (!MeshCacheLock.TryEnterReadLock(60)) return;
            var useColor = Equals(material, RhinoDisplaySettings.Current.SelectedMaterial); // color mesh displayed in selected layers etc.
            // Dropping the selected material lets each mesh use a see-through copy of its own
            // material.
            if (useColor) material = null;
            var meshes = neutral ? NeutralBody : ActuatedBody;
            try
            {
                int nBody = 0;
                Mesh mesh;
                DisplayMaterial materialToTryUse;
                DisplayMaterial selectedMaterial;
                DisplayMaterial materialToUse;
                while (nBody < meshes.Count)
                {
                    mesh = meshes[nBody];
                    materialToTryUse = BodyMaterials[nBody];
                    // A copy is made so that the stored body material keeps its own transparency.
                    selectedMaterial = new DisplayMaterial(materialToTryUse);
                    selectedMaterial.Transparency = 0.7;
                    // Order of choice: an explicit material, then the 0.7-transparent copy when
                    // selected or coloured, then the mesh's own material.
                    materialToUse = material ?? ((IsSelected || useColor) ? selectedMaterial : materialToTryUse);
                    pipeline.DrawMeshShaded(mesh, materialToUse);
                    nBody++;
                }
            }
            finally
            {
                MeshCacheLock.ExitReadLock();
            }
        }

        #endregion

        #region Dispose

        public override void Dispose()
        {
            if (Represented != null)
            {
                // Unhooks the parent-change handler before the base disposes the visual.
                Represented.ParentChanged -= OnParentChanged;
            }
            base.Dispose();
        }

        #endregion
    }
}
