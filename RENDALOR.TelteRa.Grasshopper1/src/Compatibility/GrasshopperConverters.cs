/*
 * Lets Grasshopper values pass through the Rhino converter set. A hint whose base type is a closed
 * Wrapper<> is swapped for that type's argument. An item that is an IGH_Goo or an IWrapper is
 * first tried as it is, then unwrapped to its inner value, and that value is converted instead.
 */
using System;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel.Types;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.Runtime.Converters;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility
{
    public class GrasshopperConverters : RhinoConverters
    {
        #region Fields
        private static readonly Type _wrapperType = typeof(Wrapper<>);
        #endregion

        #region Methods
        protected override TypeInfo UpdateHint(TypeInfo hint)
        {
            var wrapper = hint.BaseType;

            // For example, a hint deriving from Wrapper<Plane> yields Plane's TypeInfo. A hint
            // with no base type, or any other base, is returned unchanged.
            if (wrapper != null && wrapper.IsGenericType && wrapper.GetGenericTypeDefinition() == _wrapperType)
                return wrapper.GenericTypeArguments.First().GetTypeInfo();

            return hint;
        }

        protected override bool CustomConverter(ref object item,
                                                out object converted,
                                                out IConverter converter,
                                                bool toRENDALOR,
                                                ref Type from,
                                                ref TypeInfo hint)
        {
            converted = item;
            converter = null;

            var result = false;
            object value;

            if (item is IGH_Goo)
            {
                result = this.DoConvert(item, from, out var direct, out converter, toRENDALOR, hint);

                if (result)
                {
                    converted = direct;
                    return true;
                }

                // Value is read through dynamic binding, so any goo exposing Value can be
                // unwrapped without naming its generic argument.
                value = ((dynamic)item).Value;
            }
            else if (item is IWrapper wrapper)
            {
                value = wrapper.Wrapped;
            }
            else
            {
                return false;
            }

            var type = value.GetType();
            // from and item are ref parameters, so the caller sees the unwrapped value and its
            // runtime type even when the second conversion fails.
            from = type;
            item = value;

            result = this.DoConvert(value, type, out var tmp, out converter, toRENDALOR, hint);

            if (result)
                converted = tmp;

            return result;
        }
        #endregion
    }
}
