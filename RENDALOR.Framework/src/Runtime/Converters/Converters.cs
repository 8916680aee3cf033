using System;

namespace RENDALOR.Runtime.Converters
{
	/// <summary>
	/// There is no converter for this..
	/// </summary>
	public abstract class NeutralConverter<T> : IConverter<T, T>
	{
		//
		// Static Properties
		//

		private static readonly Type _type = typeof(T);

		//
		// Properties
		//

		public bool CanConvertTo => true;

		/// <summary>
		/// Both directions are open and both keys are T, so one instance fills both maps under the
		/// same type.
		/// </summary>
		public bool CanConvertFrom => true;

		public Type RendalorType => _type;

		public Type ConvertedType => _type;

		//
		// Methods
		//

		public override string ToString()
		{
			return "[Neutral] " + _type.Name;
		}

		/// <summary>
		/// The value passes through unchanged in both directions, and the call always reports
		/// success.
		/// </summary>
		public bool Convert(object item, out object result, bool toRENDALOR)
		{
			result = item;
			return true;
		}

		/// <summary>
		/// A mismatched item throws InvalidCastException. A null item throws when T is a value
		/// type.
		/// </summary>
		public T InstanceTo(object item) => (T)item;

		public T InstanceFrom(object item) => (T)item;

		public T ToRENDALOR(T item) => item;
		public T FromRENDALOR(T item) => item;
	}

	/// <summary>
	/// Converts from and to T
	/// </summary>
	public class BooleanConverter : NeutralConverter<bool> {}

	/// <summary>
	/// Converts from and to T
	/// </summary>
	public class DateTimeConverter : NeutralConverter<DateTime> {}

	/// <summary>
	/// Converts from and to T
	/// </summary>
	public class DoubleConverter : NeutralConverter<double> {}

	/// <summary>
	/// Converts from and to T
	/// </summary>
	public class GuidConverter : NeutralConverter<Guid> {}

	/// <summary>
	/// Converts from and to T
	/// </summary>
	public class ObjectConverter : NeutralConverter<object> {}

	/// <summary>
	/// Converts from and to T
	/// </summary>
	public class IntegerConverter : NeutralConverter<int> {}

	/// <summary>
	/// Converts from and to T
	/// </summary>
	public class StringConverter : NeutralConverter<string> {}
}
