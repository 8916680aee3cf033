/*
 * Two access levels, each labelled with a description, where ReadOnly is the zero default.
 */
using RENDALOR.Extensibility;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Catalogs
{
    #region Enumerations
    public enum Permission
    {
        [EnumDescription("read only")]
        ReadOnly,
        [EnumDescription("read and write")]
        ReadAndWrite,
    }
    #endregion
}
