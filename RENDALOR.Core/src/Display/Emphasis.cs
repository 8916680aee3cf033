using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Display
{
    /// <summary>
    /// WHAT: Defines the visualisation style for vertices and edges.
    /// </summary>
    public enum Emphasis
    {
        /// <summary>
        /// WHAT: The vertice or edge are not displayed.
        /// </summary>
        [EnumDescription("none")]
        None,

        /// <summary>
        /// WHAT: The vertice or edge are minimally displayed.
        /// </summary>
        [EnumDescription("faint")]
        Faint,

        /// <summary>
        /// WHAT: The vertice or edge are normally displayed.
        /// </summary>
        [EnumDescription("regular")]
        Regular,

        /// <summary>
        /// WHAT: The vertice or edge is enhanced compared to regular emphasis.
        /// </summary>
        [EnumDescription("emphasized")]
        Emphasized
    }
}
