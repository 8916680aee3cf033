using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Graphs
{
    /// <summary>
    /// WHAT: Defines the persistence level of a ActionMapping.
    /// </summary>
    public enum Persistence
    {
        /// <summary>
        /// WHAT: ActionMapping is saved to file.
        /// </summary>
        [EnumDescription("permanent")]
        Permanent,

        /// <summary>
        /// WHAT: ActionMapping is kept in memory for the current app session, but not saved to disk.
        /// </summary>
        [EnumDescription("simulated")]
        Simulated,

        /// <summary>
        /// WHAT: ActionMapping is temporarily added as metadata.
        /// </summary>
        [EnumDescription("removable")]
        Removable,

        /// <summary>
        /// WHAT: ActionMapping is supplied from outside and only referenced here; displays skip it.
        /// </summary>
        [EnumDescription("supply")]
        Supply
    }
}
