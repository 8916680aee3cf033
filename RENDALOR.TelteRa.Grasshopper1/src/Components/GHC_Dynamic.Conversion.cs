/*
 * Converts Grasshopper parameter data into the types a dynamic component's signature expects, and
 * converts output values back, one item or one list at a time. Each attempt checks a record of
 * converter choices kept per parameter index. CastItem stores null there when plain unwrapping or
 * casting worked, ConvertItem stores the converter that the client's registry picked, and
 * CastOrConvertItem reads that record first for later items. List conversion runs the per-element
 * attempts in parallel, so the record is a concurrent dictionary. ClearConverterRecommendations
 * empties the input and output records so the choices are worked out again.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.Reflection;
using RENDALOR.Runtime;
using RENDALOR.Runtime.Converters;
using Microsoft.CSharp.RuntimeBinder;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    public partial class GHC_Dynamic : GHC_BackgroundWorker<object>, Grasshopper.Kernel.IGH_VariableParameterComponent, Grasshopper.Kernel.IGH_InitCodeAware
    {
        /// <summary>
        /// Attempts run in this order: the recorded choice, then the registry converter, then a
        /// cast. If all of them fail, the item is passed on unchanged. A recorded converter that
        /// fails falls through to the full search rather than giving up.
        /// </summary>
        internal object CastOrConvertItem(object item, ParameterSignature signature, Grasshopper.Kernel.IGH_Param parameter, int index, bool isInput, ConcurrentDictionary<int, IConverter> recommendedConverters)
        {
            // Only missing inputs take the signature default; a null output still goes through
            // conversion.
            if (isInput && item is null)
            {
                if (signature.HasDefault)
                {
                    return signature.Default;
                }

                return null;
            }

            var targetType = isInput ? signature.Type : parameter.Type;

            // Parameters typed as IGH_Goo take the Grasshopper wrapper as it is, with no
            // unwrapping.
            if (targetType == typeof(Grasshopper.Kernel.Types.IGH_Goo))
            {
                return item;
            }

            object cast;

            if (recommendedConverters.TryGetValue(index, out var converter))
            {
                // A null entry means an earlier item at this index was handled by casting, so the
                // registry is skipped. If the cast fails too, the raw item is returned.
                if (converter is null)
                {
                    if (CastItem(item, targetType, index, isInput, recommendedConverters, out cast))
                    {
                        return cast;
                    }

                    return item;
                }

                if (converter.Convert(item, out cast, isInput))
                {
                    return cast;
                }
            }

            if (ConvertItem(item, targetType, index, isInput, recommendedConverters, out cast))
            {
                return cast;
            }

            if (CastItem(item, targetType, index, isInput, recommendedConverters, out cast))
            {
                return cast;
            }

            return item;
        }

        internal object CastOrConvertList(List<object> list, ParameterSignature signature, int index, bool isInput, ConcurrentDictionary<int, IConverter> recommendedConverters)
        {
            // An empty or null list yields the default only when that default is itself an IList;
            // otherwise it yields null.
            if (list is null || list.Count < 1)
            {
                if (signature.HasDefault && signature.Default is IList)
                {
                    return signature.Default;
                }

                return null;
            }

            var elementType = signature.ElementType;
            var isArray = signature.Type.IsArray;

            Type resultType;

            // For array signatures the elements are first gathered in a generic type built from
            // the element type, then copied into an array below.
            if (isArray)
            {
                resultType = _listType.MakeGenericType(elementType);
            }
            else
            {
                resultType = signature.Type;
            }

            var result = Helpers.New.Instance(resultType);

            var converter = default(IConverter);
            var isRecommendedConverterKnown = false;
            var converted = new dynamic[list.Count];

            try
            {
                var converterLock = new object();

                Parallel.For(0, list.Count, DefaultSettings.Current.ParallelOptions, new Action<int>(j =>
                {
                    var item = list[j];

                    // A cast counts only if it produced null or an instance of the element type.
                    // Output casts always report success with the item itself, so this check is
                    // what sends mismatched outputs on to the converter path.
                    if(CastItem(item, elementType, index, isInput, recommendedConverters, out var cast) && (cast == null || elementType.IsInstanceOfType(cast)))
                    {
                        converted[j] = cast;
                        return;
                    }

                    if (ConvertItem(item, elementType, index, isInput, recommendedConverters, out var convertedItem))
                    {
                        converted[j] = convertedItem;
                        return;
                    }

                    // When conversion also fails, the slot takes whatever Convert left in the out
                    // value.
                    converted[j] = convertedItem;
                }));
            }
            catch (Exception)
            {
            }

            // Element order follows the source list, because each parallel worker writes only to
            // its own index j.
            if (isArray)
            {
                var array = Array.CreateInstance(elementType, list.Count);

                for (int i = 0, len = list.Count; i < len; i++)
                {
                    array.SetValue(converted[i], i);
                }

                return array;
            }

            // Non-array result types are filled through a dynamic Add call, so they need an Add
            // method that accepts the element values.
            var results = (dynamic)result;

            foreach (var value in converted)
            {
                results.Add(value);
            }

            return result;
        }

        private static bool ConvertItem(object data, Type targetType, int index, bool isInput, ConcurrentDictionary<int, IConverter> recommendedConverters, out object converted)
        {
            if(Client.Instance.Converters.Convert(data, out converted, out var converter, isInput, targetType.GetTypeInfo(), true))
            {
                // A null source counts as converted, but no converter is recorded for the index.
                if (data is null)
                {
                    return true;
                }

                recommendedConverters[index] = converter;
                return true;
            }

            return false;
        }

        /// <summary>
        /// IWrapper and IGH_Goo values are unwrapped in both directions. For inputs a real cast is
        /// tried. For outputs the method always returns true with the item unchanged, and only a
        /// non-null item marks the index as cast-only.
        /// </summary>
        private static bool CastItem(object item, Type targetType, int index, bool isInput, ConcurrentDictionary<int, IConverter> recommendedConverters, out object cast)
        {
            cast = item;

            var wrapped = item as IWrapper;

            if (wrapped != null)
            {
                cast = wrapped.Wrapped;
                recommendedConverters[index] = null;
                return true;
            }

            var goo = item as Grasshopper.Kernel.Types.IGH_Goo;

            if (goo != null)
            {
                // Value is read dynamically because the concrete goo type, and so the type of its
                // Value, is known only at run time.
                cast = ((dynamic)goo).Value;
                recommendedConverters[index] = null;
                return true;
            }

            if (isInput)
            {
                if (TryCast(item, targetType, out cast))
                {
                    recommendedConverters[index] = null;
                    return true;
                }

                return false;
            }

            if (item != null)
            {
                recommendedConverters[index] = null;
            }

            return true;
        }

        /// <summary>
        /// Performs a runtime (T) cast through a generic method built for targetType, so C# cast
        /// rules apply. For example, a boxed int cast to double throws and gives false, while the
        /// same int cast to object succeeds. Any exception, including a null cast to a value type,
        /// gives false with cast set to null.
        /// </summary>
        public static bool TryCast(object item, Type targetType, out object cast)
        {
            var success = false;

            try
            {
                var method = CastMethod.MakeGenericMethod(targetType);

                cast = method.Invoke(null, new object[] { item });
                success = true;
            }
            catch (Exception)
            {
                cast = null;
                return false;
            }

            return success;
        }

        static T Cast<T>(object item) => (T)item;

        /// <summary>
        /// Drops the cached per-index choices for both directions so the next items are matched
        /// afresh.
        /// </summary>
        private void ClearConverterRecommendations()
        {
            _recommendedInputConverters.Clear();
            _recommendedOutputConverters.Clear();
        }
    }
}
