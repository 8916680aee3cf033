using RENDALOR.Motion.Settings;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Units;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Numbering starts at 1, so default(JointType) is 0 and matches no named member, not Fixed.
    /// </summary>
    public enum JointType
    {
        /// <summary>
        /// A helical joint
        /// </summary>
        [EnumDescription("helical")]
        Helical = 1,
        /// <summary>
        /// A prismatic joint
        /// </summary>
        [EnumDescription("prismatic")]
        Prismatic = 2,
        /// <summary>
        /// A revolute joint
        /// </summary>
        [EnumDescription("revolute")]
        Revolute = 3,
        /// <summary>
        /// A fixed (default) joint
        /// </summary>
        [EnumDescription("fixed")]
        Fixed = 4
    }
}
