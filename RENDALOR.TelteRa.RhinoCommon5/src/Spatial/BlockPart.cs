/*
 * Wraps a Rhino document object or an exploded block as a graph vertex. The vertex carries its
 * placement, its bounding box, its tags and the document ids of three mesh levels. Constructors
 * record whether the source is a block instance, and for exploded blocks they derive the frame
 * from the block transform. The mesh getters find meshes in the document by id, copy them, move
 * the copies to the owning assembly's location and keep them in a per-part cache that is rebuilt
 * when that location changes. Equality and hashing rest on Identity.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Graphs;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using RENDALOR.UI.WPF.Controls;
using Newtonsoft.Json;
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

#endregion

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial
{
    [DataContract]
    public class BlockPart : GenericVertex, IEquatable<BlockPart>
    {
        private const string BlockPartAnalysisSet = "{920CACB8-A2DD-414E-B135-820447D9F8BC}";
        public const string HighQualityMeshKey = "highQMesh";
        public const string MediumQualityMeshKey = "mediumQMesh";
        public const string LowQualityMeshKey = "lowQMesh";
        private bool _isBlock;
        private Transform? _transform;
        private Plane? _frame;
        private Box? _boundingBox;
        private Box? _transformedBoundingBox;
        private Guid? _highQualityMeshId;
        private Guid? _mediumQualityMeshId;
        private Guid? _lowQualityMeshId;
        private HashSet<Tag> _tags = new HashSet<Tag>();
        /// <summary>
        /// Keyed by mesh document id; holds moved copies, not the document meshes, and is filled by
        /// CacheMeshes.
        /// </summary>
        private Dictionary<Guid, Mesh> _meshCache = new Dictionary<Guid, Mesh>();
        private InstanceObject _block;
        private readonly RhinoObject _docObject;
        /// <summary>
        /// Assembly location used for the cached meshes; GetMesh compares it with the current
        /// location to decide whether to rebuild the cache.
        /// </summary>
        private Plane? _lastKnownAssemblyLocation;

        /// <summary>
        /// Reads the placement values from the part, then looks up each mesh id in the active
        /// document; a missing object or non-mesh geometry yields null for that level.
        /// </summary>
        public static void GetProperties(
          BlockPart part,
          out Plane? frame,
          out Box? boundingBox,
          out Point3d? centroid,
          out Mesh highQualityMesh,
          out Mesh mediumQualityMesh,
          out Mesh lowQualityMesh,
          out RhinoObject documentObject)
        {
            RhinoDoc activeDoc = RhinoDoc.ActiveDoc;
            frame = part.Frame;
            boundingBox = part.BoundingBox;
            centroid = part.Centroid;
            highQualityMesh = part.HighQualityMeshId.HasValue ? activeDoc.Objects.Find(part.HighQualityMeshId.Value)?.Geometry as Mesh : null;
            mediumQualityMesh = part.MediumQualityMeshId.HasValue ? activeDoc.Objects.Find(part.MediumQualityMeshId.Value)?.Geometry as Mesh : null;
            lowQualityMesh = part.LowQualityMeshId.HasValue ? activeDoc.Objects.Find(part.LowQualityMeshId.Value)?.Geometry as Mesh : null;
            documentObject = part.DocumentObject;
        }

        /// <summary>
        /// Empty constructor for deserialization, which fills the DataMember properties through
        /// their private setters.
        /// </summary>
        [JsonConstructor]
        protected BlockPart()
        {
        }

        /// <summary>
        /// Identity is built from the object's name and id; the object is kept so DocumentObject
        /// needs no lookup.
        /// </summary>
        public BlockPart(RhinoObject docObject)
          : base(new Identifier(docObject.Name, docObject.Id), null)
        {
            this._docObject = docObject;
            this._isBlock = docObject is InstanceObject;
        }

        /// <summary>
        /// The identity alias is the last entry of Names, or null when Names is empty.
        /// </summary>
        public BlockPart(BlockHelpers.ExplodedBlock explodedBlock)
          : base(new Identifier(explodedBlock.Names.LastOrDefault<string>(), explodedBlock.RhinoObjectId.Value), null)
        {
            // An exploded entry without its own geometry is treated as a block.
            this._isBlock = explodedBlock.Geometry == null;
            this._transform = new Transform?(explodedBlock.Transform);
            // The frame is world XY moved by the block transform, so a pure translation by (5,0,0)
            // gives a frame at (5,0,0) with world-aligned axes.
            Plane worldXy = Plane.WorldXY;
            worldXy.Transform(explodedBlock.Transform);
            this._frame = new Plane?(worldXy);
        }

        /// <summary>
        /// Copies the placement, mesh ids and document references. The mesh cache and last assembly
        /// location are not copied, so the clone rebuilds its cache on its first mesh request.
        /// </summary>
        protected BlockPart(BlockPart clonee)
          : base(clonee, false)
        {
            this._isBlock = clonee.IsBlock;
            this._transform = clonee.Transform;
            this._frame = clonee.Frame;
            // Assigned through the setter so the clone's TransformedBoundingBox is rebuilt from
            // the copied box.
            this.BoundingBox = clonee.BoundingBox;
            this._highQualityMeshId = clonee.HighQualityMeshId;
            this._mediumQualityMeshId = clonee.MediumQualityMeshId;
            this._lowQualityMeshId = clonee.LowQualityMeshId;
            // A new set, so tags added to the clone do not appear on the original.
            this._tags = new HashSet<Tag>(clonee.Tags);
            this._block = clonee._block;
            this._docObject = clonee._docObject;
        }

        [DataMember]
        public bool IsBlock
        {
            get => this._isBlock;
            private set
            {
                if (this._isBlock == value)
                    return;
                this._isBlock = value;
                this.OnPropertyChanged("IsBlock");
            }
        }

        [DataMember]
        public Transform? Transform
        {
            get => this._transform;
            private set
            {
                if (this._transform == value)
                    return;
                this._transform = value;
                this.OnPropertyChanged("Transform");
            }
        }

        [DataMember]
        public Plane? Frame
        {
            get => this._frame;
            private set
            {
                if (this._frame == value)
                    return;
                this._frame = value;
                this.OnPropertyChanged("Frame");
            }
        }

        /// <summary>
        /// Public set and private get; every assignment of a different value resets
        /// TransformedBoundingBox to an unmoved copy of the box.
        /// </summary>
        [DataMember]
        public Box? BoundingBox
        {
            private get => this._boundingBox;
            set
            {
                if (Nullable.Equals(this._boundingBox, value))
                    return;
                this._boundingBox = value;
                this.OnPropertyChanged("BoundingBox");
                // The copy is rebuilt by fitting a box in the same plane to the box's Brep, so it
                // starts at the untransformed position until CacheMeshes moves it.
                this.TransformedBoundingBox = this._boundingBox.HasValue ? new Box?(new Box(this._boundingBox.Value.Plane, this._boundingBox.Value.ToBrep())) : new Box?();
            }
        }

        public Box? TransformedBoundingBox
        {
            get => this._transformedBoundingBox;
            private set
            {
                if (Nullable.Equals(this._transformedBoundingBox, value))
                    return;
                this._transformedBoundingBox = value;
                // TransformedCentroid is derived from this box, so its change is raised as well.
                this.OnPropertyChanged("TransformedCentroid");
                this.OnPropertyChanged("TransformedBoundingBox");
            }
        }

        public Point3d? Centroid => this._boundingBox?.Center;

        public Point3d? TransformedCentroid => this.TransformedBoundingBox?.Center;

        [DataMember]
        public Guid? HighQualityMeshId
        {
            get => this._highQualityMeshId;
            set
            {
                if (this._highQualityMeshId == value)
                    return;
                this._highQualityMeshId = value;
                this.OnPropertyChanged("HighQualityMeshId");
            }
        }

        [DataMember]
        public Guid? MediumQualityMeshId
        {
            get => this._mediumQualityMeshId;
            set
            {
                if (this._mediumQualityMeshId == value)
                    return;
                this._mediumQualityMeshId = value;
                this.OnPropertyChanged("MediumQualityMeshId");
            }
        }

        [DataMember]
        public Guid? LowQualityMeshId
        {
            get => this._lowQualityMeshId;
            set
            {
                if (this._lowQualityMeshId == value)
                    return;
                this._lowQualityMeshId = value;
                this.OnPropertyChanged("LowQualityMeshId");
            }
        }

        [DataMember]
        public HashSet<Tag> Tags
        {
            get => this._tags;
            private set
            {
                if (object.Equals(this._tags, value))
                    return;
                this._tags = value;
                this.OnPropertyChanged("Tags");
            }
        }

        /// <summary>
        /// Caches the cast on first success; while the document object is not an InstanceObject,
        /// the result stays null and every call repeats the lookup.
        /// </summary>
        public InstanceObject Block => this._block ?? (this._block = this.DocumentObject as InstanceObject);

        /// <summary>
        /// Without a constructor-supplied object, every call searches the active document by the
        /// identity GUID.
        /// </summary>
        public RhinoObject DocumentObject => this._docObject ?? this.FindDocumentObject();

        public override GenericVertex Clone() => new BlockPart(this);

        /// <summary>
        /// Keeps the alias text before the first '{': "Wall{3}" gives "Wall", and an alias without
        /// a brace is returned whole.
        /// </summary>
        public string GetSanitizedPartName() => this.Identity.Alias.Split('{')[0];

        public virtual RhinoObject FindDocumentObject(RhinoDoc doc = null)
        {
            if (this.Identity == null)
                return null;
            if (doc == null)
                doc = RhinoDoc.ActiveDoc;
            return doc.Objects.Find(this.Identity.GUID);
        }

        public InstanceDefinition FindBlockInstance(RhinoDoc doc = null)
        {
            if (this.Identity == null)
                return null;
            if (doc == null)
                doc = RhinoDoc.ActiveDoc;
            // Looks up an instance definition with the identity GUID, skipping deleted
            // definitions.
            return doc.InstanceDefinitions.Find(this.Identity.GUID, true);
        }

        /// <summary>
        /// Requesting the high-quality mesh runs CacheMeshes when needed, which updates
        /// TransformedBoundingBox. Without a high-quality id, no caching occurs and the current box
        /// is returned as is.
        /// </summary>
        public Box? GetBoundingBox(BlockAssembly assembly, RhinoDoc doc = null)
        {
            this.GetHighQualityMesh(assembly, doc);
            return this.TransformedBoundingBox;
        }

        public Mesh GetHighQualityMesh(BlockAssembly assembly, RhinoDoc doc = null) => this.GetMesh(assembly, doc, this.HighQualityMeshId);

        public Mesh GetMediumQualityMesh(BlockAssembly assembly, RhinoDoc doc = null) => this.GetMesh(assembly, doc, this.MediumQualityMeshId);

        public Mesh GetLowQualityMesh(BlockAssembly assembly, RhinoDoc doc = null) => this.GetMesh(assembly, doc, this.LowQualityMeshId);

        public Mesh GetMesh(BlockAssembly assembly, RhinoDoc doc, Guid? id)
        {
            if (!id.HasValue)
                return null;
            // The mesh cache is rebuilt when the assembly has moved since the last call, or when
            // the requested id is not cached yet; a cached id is served from the cache without
            // checking the document again.
            if (!this._meshCache.ContainsKey(id.Value) || !object.Equals(this._lastKnownAssemblyLocation, assembly.Location))
            {
                // Maps world XY onto the assembly location. The location is stored before caching
                // so the next call with the same location is served from the cache.
                Transform toAssemblyLocation = PlaneHelpers.GetTransformTo(Plane.WorldXY, assembly.Location);
                this._lastKnownAssemblyLocation = new Plane?(assembly.Location);
                this.CacheMeshes(toAssemblyLocation, doc);
            }
            return this._meshCache[id.Value];
        }

        /// <summary>
        /// Rebuilds all three mesh levels at once. BoundingBox must hold a value, because its Value
        /// is read after the meshes are cached.
        /// </summary>
        private void CacheMeshes(Transform toAssemblyLocation, RhinoDoc doc = null)
        {
            // An identity transform means the assembly sits at world XY, so the copies and
            // TransformedBoundingBox are stored unmoved.
            bool isMoved = toAssemblyLocation != Rhino.Geometry.Transform.Identity;
            if (doc == null)
                doc = RhinoDoc.ActiveDoc;
            Guid?[] meshIds = new Guid?[3]
            {
        this.HighQualityMeshId,
        this.MediumQualityMeshId,
        this.LowQualityMeshId
            };
            for (int index = 0; index < meshIds.Length; ++index)
            {
                Guid? meshId = meshIds[index];
                if (meshId.HasValue && meshId.Value != Guid.Empty)
                {
                    // Duplicated so that moving the copy leaves the document geometry untouched.
                    Mesh mesh = ((Mesh)doc.Objects.Find(meshId.Value).Geometry).DuplicateMesh();
                    if (isMoved)
                        MeshHelpers.TransformAndHeal(mesh, toAssemblyLocation);
                    // Entries are overwritten by id, so a rebuild replaces the earlier copies of
                    // the same meshes.
                    this._meshCache[meshId.Value] = mesh;
                }
            }
            // The box is rebuilt from the untransformed BoundingBox on each call, so moves are
            // never applied twice.
            Box box = new Box(this.BoundingBox.Value.Plane, this.BoundingBox.Value.ToBrep());
            if (isMoved)
            {
                box.Transform(toAssemblyLocation);
            }
            this.TransformedBoundingBox = new Box?(box);
        }

        public override bool Equals(object obj)
        {
            BlockPart other = obj as BlockPart;
            return (object)other != null && this.Equals(other);
        }

        public override bool Equals(GenericVertex other) => this.Equals(other as BlockPart);

        /// <summary>
        /// Two parts are equal when they are the same instance or their identities are equal; the
        /// mesh cache and placement are ignored.
        /// </summary>
        public virtual bool Equals(BlockPart other)
        {
            if ((object)other == null)
                return false;
            return (object)this == (object)other || other.Identity.Equals(this.Identity);
        }

        /// <summary>
        /// Matches Equals by hashing Identity, with 0 when no identity is set.
        /// </summary>
        public override int GetHashCode()
        {
            int? hashCode = this.Identity?.GetHashCode();
            return hashCode ?? 0;
        }
    }
}
