using System;
using System.Reflection;

namespace RENDALOR.Runtime.Converters
{
    #region Interfaces

    /// <summary>
    /// Converts between a platform type and an outside type; the flags report which directions
    /// work.
    /// </summary>
    public interface IConverter
    {
        bool CanConvertTo { get; }
        bool CanConvertFrom { get; }

        Type RendalorType { get; }

        Type ConvertedType { get; }

        /// <summary>
        /// toRENDALOR picks the direction; a false return means conversion failed and result should
        /// be ignored.
        /// </summary>
        bool Convert(object item, out object result, bool toRENDALOR);
    }
    public interface IConverterManager
    {
        void Add(Type converterType);
        void Remove(IConverter converter);
        /// <summary>
        /// Reports which converter succeeded; a hint type narrows the search and, with updateHint
        /// true, may be replaced.
        /// </summary>
        bool Convert(object item, out object converted, out IConverter converter, bool toRENDALOR, TypeInfo hint = default, bool updateHint = true);
    }
    /// <summary>
    /// THAL is the platform side and T the outside type, matching ToRENDALOR and FromRENDALOR.
    /// </summary>
    public interface IConverter<THAL, T> : IConverter
    {
        THAL InstanceTo(object item);
        T InstanceFrom(object item);

        THAL ToRENDALOR(T item);
        T FromRENDALOR(THAL item);
    }
    #endregion
}
