/*
 * Kinds of collection change, from Add at zero up to Reset, each tagged with a lowercase
 * description.
 */
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Collections
{
    public enum CollectionOperation
    {
        [EnumDescription("add")]
        Add,
        [EnumDescription("remove")]
        Remove,
        [EnumDescription("replace")]
        Replace,
        [EnumDescription("move")]
        Move,
        [EnumDescription("reset")]
        Reset,
    }
}
