/*
 * Supplies a default for a property or parameter, either as a value fixed at compile time or from
 * a static method named on a type.
 */
using System;
using System.Reflection;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public sealed class DefaultAttribute : Attribute
	{
		private object _value;

		public DefaultAttribute(object value)
		{
			IsCompiled = true;
			_value = value;
		}

		/// <summary>
		/// Marks a parameter as optional, with no value.
		/// </summary>
		public DefaultAttribute() : this((object)null) { }

		public DefaultAttribute(Type type, string method)
		{
			MethodType = type;
			MethodName = method;
		}

		/// <summary>
		/// In the method-based form, each read invokes the method again and overwrites _value; if
		/// no method resolves, Value is null.
		/// </summary>
		public object Value
		{
			get
			{
				if (IsCompiled)
				{
					return _value;
				}

				GetRuntimeDefaultValue(out _value);
				return _value;
			}
		}

		public bool IsCompiled { get; }

		public Type MethodType { get; }
		public string MethodName { get; }
		public MethodInfo Method { get; private set; }

		/// <summary>
		/// Finds a static method, public or not, by name on MethodType and keeps it in Method; a
		/// null or empty MethodName leaves Method unresolved and returns false.
		/// </summary>
		public bool ResolveDefaultValueMethod()
		{
			if (Method != null)
				return !(Method is null);

			if (!string.IsNullOrEmpty(MethodName))
			{
				Method = MethodType.GetMethod(MethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			}
			return !(Method is null);
		}
		public bool GetRuntimeDefaultValue(out object value)
		{
			value = null;
			if (Method == null)
			{
				if (!ResolveDefaultValueMethod())
					return false;
			}

			// The method is invoked with no instance and no arguments, so it must be static and
			// parameterless.
			value = Method.Invoke(null, null);
			return true;
		}
	}
}
