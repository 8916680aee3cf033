/*
 * Binds a constructor or method to a view URI and records whether the view expires on
 * confirmation, a change handler name, the view model parameter name and a shell title.
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
	public sealed class ViewAttribute : Attribute, IEquatable<ViewAttribute>
	{
		public ViewAttribute(string uri, bool expiresOnConfirmation = true, string viewChangeHandlerName = null, string viewModelParameterName = "viewModel", string shellTitle = "")
		{
			Uri = uri;
			ExpiresOnConfirmation = expiresOnConfirmation;
			ViewChangeHandlerName = viewChangeHandlerName;
			ViewModelParameterName = viewModelParameterName;
			ShellTitle = shellTitle;
		}

		public string Uri { get; }

		public bool ExpiresOnConfirmation { get; }

		public string ViewChangeHandlerName { get; }
		public string ViewModelParameterName { get; }
		public string ShellTitle { get; }

		/// <summary>
		/// Two attributes are equal when Uri, ExpiresOnConfirmation, ViewChangeHandlerName and
		/// ShellTitle match; object.Equals compares strings ordinally and treats two nulls as
		/// equal. The cast makes the null check skip any == operator.
		/// </summary>
		public bool Equals(ViewAttribute other)
		{
			if ((object)other == null)
				return false;

			return object.Equals(Uri, other.Uri) &&
			       object.Equals(ExpiresOnConfirmation, other.ExpiresOnConfirmation) &&
			       object.Equals(ViewChangeHandlerName, other.ViewChangeHandlerName) &&
			       object.Equals(ShellTitle, other.ShellTitle);
		}
	}
}
