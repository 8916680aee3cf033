/*
 * Four signal effects, each with an EnumDescription text shown in place of the member name.
 */
using RENDALOR;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Procedures;

namespace RENDALOR.Procedures.Actions
{
    public enum SignalEffect
    {
        [EnumDescription("get")]
        Get,
        [EnumDescription("set")]
        Set,
        /// <summary>
        /// The display text is reset while the member is named SetToDefault, so searching by either
        /// one does not find the other.
        /// </summary>
        [EnumDescription("reset")]
        SetToDefault,
        [EnumDescription("invert")]
        Invert
    }
}
