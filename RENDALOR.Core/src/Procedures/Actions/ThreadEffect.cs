/*
 * Two thread effects, sleep and wake, numbered 0 and 1, each labelled by an EnumDescription
 * string.
 */
using RENDALOR;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Procedures;

namespace RENDALOR.Procedures.Actions
{
    public enum ThreadEffect
    {
        [EnumDescription("sleep")]
        Sleep,
        [EnumDescription("wake")]
        Wake
    }
}
