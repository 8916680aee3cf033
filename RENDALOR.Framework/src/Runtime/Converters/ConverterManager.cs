/*
 * Converts values to or from RENDALOR types through registered IConverter instances, keyed both by
 * the RENDALOR-side type and by the converted type. Convert tries an enum parse when the hint is
 * an enum, then the CustomConverter hook, then a walk up the item's type hierarchy. At each type
 * in that walk, DoConvert either passes the item through when the hint already accepts it, or uses
 * the registered converter whose target type matches the hint.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace RENDALOR.Runtime.Converters
{
	/// <summary>
	/// Manager to store stuff..
	/// </summary>
	public class ConverterManager : IConverterManager
	{
		/// <summary>
		/// Records converter classes already instantiated, so Add(Type) creates each class once.
		/// </summary>
		protected HashSet<Type> ConverterTypes { get; } = new HashSet<Type>();

		/// <summary>
		/// Keyed by ConvertedType and consulted only when converting toward RENDALOR.
		/// </summary>
		protected Dictionary<Type, IConverter> To { get; } = new Dictionary<Type, IConverter>();

		/// <summary>
		/// Keyed by RendalorType and consulted only when converting away from RENDALOR.
		/// </summary>
		protected Dictionary<Type, IConverter> From { get; } = new Dictionary<Type, IConverter>();

		// Add manage

		public virtual void Add(Type converterType)
		{
			if (ConverterTypes.Contains(converterType))
				return;

			// The type needs a public parameterless constructor; a type that is not an IConverter
			// is dropped without being recorded.
			var converter = Activator.CreateInstance(converterType) as IConverter;
			if (converter == null)
				return;

			Add(converter);
			ConverterTypes.Add(converterType);
		}

		protected virtual void Add(IConverter converter)
		{
			// A later converter with the same RendalorType or ConvertedType replaces the earlier
			// mapping.
			From[converter.RendalorType] = converter;
			To[converter.ConvertedType] = converter;
		}

		public virtual void Remove(IConverter converter)
		{
			From.Remove(converter.RendalorType);
			To.Remove(converter.ConvertedType);
			ConverterTypes.Remove(converter.GetType());
		}

		// Convert

		public virtual bool Convert(object item, out object converted, out IConverter converter, bool toRENDALOR, TypeInfo hint = null, bool updateHint = true)
		{
			converted = item;
			converter = null;
			bool result = false;

			Type type = item?.GetType();
			Type from = type;

			if (type?.IsByRef == true || type?.IsArray == true)
			{
				// For arrays and by-ref types, the element type picks the converter; an array is then
				// converted element by element.
				from = type.GetElementType();
			}

			if (type != null)
			{
				// Reduces the hint to its element type, so it is compared with the element-level
				// converter that `from` selects.
				if (hint?.IsByRef == true || hint?.IsArray == true)
				{
					hint = hint.AsType().GetElementType().GetTypeInfo();
				}

				if (updateHint)
					hint = UpdateHint(hint);

				// An enum hint parses item.ToString() by name or number, for example "2" or "Red",
				// and skips converter lookup.
				if (hint?.IsEnum == true)
					result = ConvertToEnum(item, out converted, hint);
			}

			if (!result)
			{
				// The hook runs before the built-in lookup, and it may rewrite the item, source
				// type and hint that the lookup then uses.
				result = CustomConverter(ref item, out converted, out converter, toRENDALOR, ref from, ref hint);

				if (!result)
					result = ConvertFromBaseTypes(item, out converted, out converter, toRENDALOR, from, hint);
			}

			return result;
		}

		protected virtual TypeInfo UpdateHint(TypeInfo hint)
		{
			return hint;
		}

		protected virtual bool CustomConverter(ref object item, out object converted, out IConverter converter, bool toRENDALOR, ref Type from, ref TypeInfo hint)
		{
			converted = item;
			converter = null;
			return false;
		}

		protected virtual bool ConvertFromBaseTypes(object item, out object converted, out IConverter converter, bool toRENDALOR, Type from = null, TypeInfo hint = null)
		{
			converted = item;
			converter = null;
			bool result = false;

			Type previous = null;
			Type type = from ?? item?.GetType();

			// For an item of class D deriving from B, tries D, then B, then object, stopping at
			// the first success; a null item gives false with converted left null.
			while (type != null && type != previous)
			{
				result = DoConvert(item, type, out object obj, out converter, toRENDALOR, hint?.AsType());
				previous = type;

				if (result)
				{
					converted = obj;
					break;
				}

				type = previous.GetTypeInfo().BaseType;
			}

			return result;
		}

		protected bool ConvertToEnum(object item, out object converted, TypeInfo hint)
		{
			converted = Enum.Parse(hint.AsType(), item.ToString());
			return true;
		}

		protected bool DoConvert(object item, Type from, out object converted, out IConverter converter, bool toRENDALOR, Type hint = null)
		{
			converter = null;

			// An object hint passes through only an item whose type is exactly object; other types
			// still need a converter.
			if (hint == typeof(object))
			{
				if (from == typeof(object))
				{
					converted = item;
					return true;
				}
			}
			else if (hint != null && hint.GetTypeInfo().IsAssignableFrom(from.GetTypeInfo()))
			{
				converted = item;
				return true;
			}

			IConverter candidate = TryGetConverter(from, toRENDALOR);
			if (candidate == null)
			{
				converted = null;
				return false;
			}

			// With a hint, the converter is used only if its target type for this direction equals
			// the hint.
			if (hint == null || (toRENDALOR ? candidate.RendalorType == hint : candidate.ConvertedType == hint))
			{
				// An array looked up by its element type is converted element by element.
				if (item is Array array && !from.IsArray)
				{
					// The new array uses the converter's target type and the original array's
					// length.
					var elements = Array.CreateInstance(toRENDALOR ? candidate.RendalorType : candidate.ConvertedType, array.Length);
					for (int i = 0; i < array.Length; i++)
					{
						candidate.Convert(array.GetValue(i), out object element, toRENDALOR);
						elements.SetValue(element, i);
					}
					converted = elements;
				}
				else
					candidate.Convert(item, out converted, toRENDALOR);
				converter = candidate;
				return true;
			}

			converted = null;
			return false;
		}

		private IConverter TryGetConverter(Type itemType, bool toRENDALOR)
		{
			if (!toRENDALOR)
			{
				if (From.TryGetValue(itemType, out IConverter fromConverter) && fromConverter.CanConvertFrom)
				{
					return fromConverter;
				}
			}
			else if (To.TryGetValue(itemType, out IConverter toConverter) && toConverter.CanConvertTo)
			{
				return toConverter;
			}
			return null;
		}
	}
}
