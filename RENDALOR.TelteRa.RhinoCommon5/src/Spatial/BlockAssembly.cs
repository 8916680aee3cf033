/*
 * Holds an assembly as a graph whose vertices are BlockPart objects, joined by edges that run from
 * parent to child, together with its placement in the active Rhino document: a plane, a transform
 * from world XY, a Reference and optional ids for three mesh levels. The bounding box and meshes
 * are not stored but asked of the root vertex, cast to BlockPart, with the assembly passed in.
 * UpdateLocation first updates the stored placement and then moves the matching document objects.
 * Each setter raises a change notification only when the value actually differs.
 */
namespace RENDALOR.TelteRa.RhinoCommon5.Spatial
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Rhino;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Mesh = Rhino.Geometry.Mesh;
    using RENDALOR.Graphs;
    using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
    using RENDALOR.Objects;
    using RENDALOR.Helpers;
    using RENDALOR.Spatial;
    using RENDALOR.Runtime.Converters;

    [DataContract]
    public class BlockAssembly : GenericGraph
    {
        private Plane _location = Plane.WorldXY;
        private Guid? _highQualityMeshId;
        private Guid? _mediumQualityMeshId;
        private Guid? _lowQualityMeshId;
        private Reference _reference;
        private Transform? _toLocation = Transform.Identity;
        public const string BlockAssemblySuite = "{55F533E4-DDF4-45C5-AA93-E24AE07E9066}";
        private const string CreationSet = "{E7067707-ECC4-4949-8940-CE2F47A2052D}";
        private const string AnalysisSet = "{5BA6A7B5-3C6B-46CB-92D5-2705416CCF81}";
        #region Static methods

        /// <summary>
        /// Leaves assembly null when read is false; otherwise it is deserialized from the
        /// compressed JSON file at path.
        /// </summary>
        public static void Import(string path, bool read, out BlockAssembly assembly)
        {
            assembly = null;
            if (read)
            {
                assembly = SerializationHelpers.DeserializeCompressedJson<BlockAssembly>(path, null);
            }
        }

        /// <summary>
        /// Vertices are converted with Cast, so any vertex that is not a BlockPart throws here,
        /// unlike GetAllGeometry, which skips such vertices. BoundingBox likewise needs Root to be
        /// a BlockPart.
        /// </summary>
        public static void GetProperties(BlockAssembly assembly, out Reference reference, out Plane location, out Transform? toLocation, out Box? boundingBox, out List<BlockPart> part)
        {
            reference = assembly.Reference;
            location = assembly.Location;
            toLocation = assembly.ToLocation;
            boundingBox = assembly.BoundingBox;
            part = assembly.Vertices.Cast<BlockPart>().ToList();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        [JsonConstructor]
        public BlockAssembly()
        {
            // Json.NET builds instances through this constructor, so deserialized assemblies also
            // get this flag set.
            MaintainSerializedContentIdentity = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The result is lazy and is re-evaluated on each enumeration; it skips vertices that are
        /// not BlockPart and parts whose IsBlock is true.
        /// </summary>
        public IEnumerable<BlockPart> GetAllGeometry()
        {
            return Vertices.OfType<BlockPart>().Where(bp => !bp.IsBlock);
        }

        private void AddPart(BlockPart parent, BlockPart part)
        {
            // The edge is directed parent to part, which is the direction GetAllExtremityVertices
            // follows through out-edges.
            AddEdge(new GenericEdge(parent, part));
        }

        public List<BlockPart> GetAllExtremityVertices(BlockPart root)
        {
            // Out-edges are looked up on this whole graph, not on the subgraph. A vertex counts as
            // an extremity when it has no out-edges or when the lookup fails. Example: with A→B,
            // A→C and B→D, starting from A gives C and D.
            return SubGraphFrom(root).Vertices.Where(
                delegate (GenericVertex vertex)
                {
                    IEnumerable<GenericEdge> outEdges;

                    if (TryGetOutEdges(vertex, out outEdges))
                    {
                        return outEdges.Count() == 0;
                    }
                    return true;
                }
            ).Cast<BlockPart>().ToList();
        }

        /// <summary>
        /// Returns true, so the same parent and child may be joined by more than one edge.
        /// </summary>
        protected override bool AllowsParallelDefaultEdges
        {
            get
            {
                return true;
            }
        }

        public Box? BoundingBox
        {
            get
            {
                // Computed again on every read, and it throws if Root is not a BlockPart.
                return ((BlockPart)Root).GetBoundingBox(this);
            }
        }

        public Guid? HighQualityMeshId
        {
            get
            {
                return _highQualityMeshId;
            }
            set
            {
                // Nullable.Equals treats two nulls, or two equal ids, as equal, so neither case
                // raises a notification.
                if (!Nullable.Equals(_highQualityMeshId, value))
                {
                    _highQualityMeshId = value;

                    OnPropertyChanged("HighQualityMeshId");
                }
            }
        }

        public Guid? MediumQualityMeshId
        {
            get
            {
                return _mediumQualityMeshId;
            }
            set
            {
                if (!Nullable.Equals(_mediumQualityMeshId, value))
                {
                    _mediumQualityMeshId = value;

                    OnPropertyChanged("MediumQualityMeshId");
                }
            }
        }

        public Guid? LowQualityMeshId
        {
            get
            {
                return _lowQualityMeshId;
            }
            set
            {
                if (!Nullable.Equals(_lowQualityMeshId, value))
                {
                    _lowQualityMeshId = value;

                    OnPropertyChanged("LowQualityMeshId");
                }
            }
        }

        public Mesh HighQualityMesh
        {
            get
            {
                // Each read asks the root part for the mesh; the stored mesh ids play no part in
                // this.
                return ((BlockPart)Root).GetHighQualityMesh(this);
            }
        }

        public Mesh MediumQualityMesh
        {
            get
            {
                return ((BlockPart)Root).GetMediumQualityMesh(this);
            }
        }

        public Mesh LowQualityMesh
        {
            get
            {
                return ((BlockPart)Root).GetLowQualityMesh(this);
            }
        }

        public Plane Location
        {
            get
            {
                return _location;
            }
            private set
            {
                // The setter is private, so only UpdateLocation changes the plane after
                // construction; it starts as WorldXY.
                if (_location != value)
                {
                    _location = value;

                    OnPropertyChanged("Location");
                }
            }
        }

        public Reference Reference
        {
            get
            {
                return _reference;
            }
            private set
            {
                // A rebuilt reference carries the same identity as the one it replaces, so only the
                // instance tells them apart.
                if (!object.ReferenceEquals(_reference, value))
                {
                    _reference = value;

                    OnPropertyChanged("Reference");
                }
            }
        }

        public Transform? ToLocation
        {
            get
            {
                return _toLocation;
            }
            // Starts as identity, which matches the default WorldXY Location; UpdateLocation sets
            // it to the transform from world XY to the new plane.
            set
            {
                if (!Nullable.Equals(_toLocation, value))
                {
                    _toLocation = value;

                    OnPropertyChanged("ToLocation");
                }
            }
        }

        public void UpdateLocation(Plane oldLocation, Plane newLocation, Guid? selectableBogie, Dictionary<Guid, BlockPart> selectableParts)
        {
            RhinoDoc document = (RhinoDoc.ActiveDoc);
            // The instance definition named by Identity.Alias must exist and have a reference,
            // because blockInstance is dereferenced when the objects are transformed.
            InstanceObject blockInstance = document.InstanceDefinitions.Find(Identity.Alias, true).GetReferences(0).FirstOrDefault();

            // This is the relative move between the two planes, whereas ToLocation is absolute.
            // Example: same axes with origins (0,0,0) and (5,0,0) give a translation of 5 along X.
            Transform blockAssemblyToNewLocation = oldLocation.GetTransformTo(newLocation);

            ToLocation = Plane.WorldXY.GetTransformTo(newLocation);
            Location = newLocation;

            Reference reference = Reference;
            // The updated reference is built from the new Location and assigned back to the
            // Reference property.
            Reference.Create(ref reference, Identity.Alias, RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.To(Location), out Reference updatedReference);
            // The rebuilt reference is given this assembly's identity before it replaces the old
            // one.
            updatedReference.Identity = Identity;
            Reference = updatedReference;

            // When the planes match, the stored placement is already updated, but no document
            // object is moved.
            if (blockAssemblyToNewLocation == Transform.Identity) return;

            // Passing true replaces the original object instead of leaving a transformed copy.
            document.Objects.Transform(blockInstance.Id, blockAssemblyToNewLocation, true);

            if (selectableBogie != null) document.Objects.Transform(selectableBogie.Value, blockAssemblyToNewLocation, true);

            if (selectableParts != null)
            {
                // Only the dictionary keys, which are document object ids, are used; the BlockPart
                // values are ignored.
                foreach (KeyValuePair<Guid, BlockPart> selectablePart in selectableParts) document.Objects.Transform(selectablePart.Key, blockAssemblyToNewLocation, true);
            }
        }

        private static InstanceObject GetRoot(RhinoDoc doc, string name = null)
        {
            InstanceObject result = null;
            // With a name, matching is a case-insensitive substring test: " Frame " becomes
            // "frame", which matches "MainFrame". The first matching definition's first reference
            // is returned, and the method throws if there is none.
            if (!string.IsNullOrEmpty(name))
            {
                string lowerName = name.Trim().ToLowerInvariant();
                result = (from i in doc.InstanceDefinitions
                          where i.Name.ToLowerInvariant().Contains(lowerName)
                          select i).FirstOrDefault<InstanceDefinition>()?.GetReferences(0)?.FirstOrDefault<InstanceObject>();
                if (result == null)
                {
                    throw new Exception("Root block identification failed: no block instance called " + name + ".");
                }
            }
            else
            {
                // With no name, the first definition that has any reference is used; the result is
                // null if no such definition exists.
                result = (from block in doc.InstanceDefinitions
                          where block.GetReferences(0).Length != 0
                          select block).FirstOrDefault<InstanceDefinition>()?.GetReferences(0)?.FirstOrDefault<InstanceObject>();
            }
            return result;
        }
        #endregion        
    }
}
