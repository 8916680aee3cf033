/*
 * Defines a base for two-way conversion between a RENDALOR-side type THAL and a type T, with
 * subclasses supplying ToRENDALOR and FromRENDALOR. The first instance constructed for each closed
 * generic pair is kept in a static field. The static To and From helpers, and through them
 * Convert, InstanceTo and InstanceFrom, all delegate to that stored instance.
 */
using System;

namespace RENDALOR.Runtime.Converters
{
    public abstract class Converter<THAL, T> : IConverter<THAL, T>, IConverter
    {
        public abstract THAL ToRENDALOR(T item);

        public abstract T FromRENDALOR(THAL item);

        private static readonly Type _convertedType = typeof(T);
        private static readonly Type _rendalorType = typeof(THAL);

        /// <summary>
        /// There is one slot per closed generic pair. A subclass must be constructed before any
        /// static To or From call, since those dereference it.
        /// </summary>
        private static Converter<THAL, T> _instance;

        protected Converter()
        {
            // Later instances for the same pair never replace the first, so static conversions
            // keep going through the earliest one.
            if (_instance == null)
                _instance = this;
        }

        public virtual bool CanConvertTo { get { return true; } }

        public virtual bool CanConvertFrom { get { return true; } }

        public Type RendalorType { get { return _rendalorType; } }

        public Type ConvertedType { get { return _convertedType; } }

        public override string ToString()
        {
            return "[RENDALOR] " + _rendalorType.Name + " <-> " + _convertedType.Name;
        }

        #region IConverter
        /// <summary>
        /// When the chosen direction is disabled, this returns false and hands the input back
        /// unchanged. Otherwise the cast to T or THAL throws InvalidCastException if item has the
        /// wrong runtime type.
        /// </summary>
        public bool Convert(object item, out object result, bool toRENDALOR)
        {
            if (toRENDALOR)
            {
                if (CanConvertTo)
                {
                    // This goes through the static helper, so the stored first instance does the
                    // converting, not necessarily this one.
                    result = To((T)item);
                    return true;
                }
                else 
                {
                    result = item;
                    return false; 
                }
            }
            else
            {
                if (CanConvertFrom)
                {
                    result = From((THAL)item);
                    return true;
                }
                else
                {
                    result = item;
                    return false;
                }
            }
        }

        public THAL InstanceTo(object item)
        {
            return To(item);
        }

        public T InstanceFrom(object item)
        {
            return From(item);
        }

        public static THAL To(object item, Type itemType)
        {
            // When the caller says the item already is a THAL, it is cast and returned without
            // conversion, so To(x, typeof(THAL)) just yields x as THAL.
            if (typeof(THAL) != itemType)
            {
                return To(item);
            }

            return (THAL)item;
        }

        public static T From(object item, Type itemType)
        {
            if (typeof(T) != itemType)
            {
                return From(item);
            }

            return (T)item;
        }

        public static THAL To(object item)
        {
            return _instance.ToRENDALOR((T)item);
        }

        public static T From(object item)
        {
            return _instance.FromRENDALOR((THAL)item);
        }
        #endregion
    }
}
