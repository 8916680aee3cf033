using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Spatial
{
    public partial class Body
    {
        /// <summary>
        /// A body at <paramref name="location"/> with its meshes at three levels of detail, given in world
        /// coordinates; any level may be null. Trees are built on demand.
        /// </summary>
        public Body(MatrixFrame location, List<Mesh> highResolution, List<Mesh> lowResolution, List<Mesh> volumetric)
        {
            Location = location?.Clone() ?? MatrixFrame.Identity.Clone();
            CenterOfMass = Location.Clone();
            DetailLevels = new List<Mesh>[3];
            DetailLevels[VolumetricIndex] = volumetric;
            DetailLevels[LowIndex] = lowResolution;
            DetailLevels[HighIndex] = highResolution;
            NeutralTreeLevels = new AABBTree[3];
        }

        /// <summary>
        /// A body at <paramref name="location"/> with no geometry.
        /// </summary>
        public Body(MatrixFrame location) : this(location, null, null, null)
        {
        }

        /// <summary>
        /// Copies the location and every mesh; the trees are rebuilt on demand.
        /// </summary>
        protected Body(Body clonee)
            : this(clonee.Location,
                clonee.DetailLevels[HighIndex]?.Select(mesh => mesh.Clone()).ToList(),
                clonee.DetailLevels[LowIndex]?.Select(mesh => mesh.Clone()).ToList(),
                clonee.DetailLevels[VolumetricIndex]?.Select(mesh => mesh.Clone()).ToList())
        {
            CenterOfMass = clonee.CenterOfMass?.Clone();
        }
    }
}
