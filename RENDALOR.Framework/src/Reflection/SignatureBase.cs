/*
 * Serves as the serializable base for signatures whose Name, CondensedName and Description pass
 * through string helpers every time they are set, including during Merge. Merge fills in or
 * overwrites these values from another ISignature, and ToString joins them into one line.
 */
using System.Runtime.Serialization;
using RENDALOR.Helpers;

namespace RENDALOR.Reflection
{
    [DataContract]
    public abstract class SignatureBase : ISignature
	{
		private string _name;
		private string _nickname;
		private string _description;

		protected SignatureBase(string name, string condensedName = null, string description = null, int order = -1, string icon = null, bool isObsolete = false)
		{
			Name = name;
			CondensedName = condensedName;
			Description = description;
			Order = order;
			Icon = icon;
			IsObsolete = isObsolete;
		}

		[DataMember]
		public virtual string Name
		{
			get => _name;
			// The null-conditional operator keeps a null name null, so the helpers never receive
			// null.
			protected set => _name = value?.ApplyStringConvention(StringConvention.Unconcatenate)
			                            .ToStartCase();
		}

		[DataMember]
		public virtual string CondensedName
		{
			get => _nickname;
			protected set => _nickname = value?.ToPascalCase();
		}

		[DataMember]
		public virtual string Description
		{
			get => _description;
			protected set => _description = value?.ToSentenceCase();
		}

		[DataMember]
		public virtual int Order { get; protected set; }

		[DataMember]
		public virtual string Icon { get; protected set; }

		[DataMember]
		public virtual bool IsObsolete { get; protected set; }

		/// <summary>
		/// Uses the same layout as the attribute form, based on the stored, already normalized
		/// values; Icon is not included.
		/// </summary>
		public override string ToString()
		{
			var icon = IsObsolete
				           ? "[OBSOLETE] "
				           : "";
			var nickname = string.IsNullOrEmpty(CondensedName)
				               ? ""
				               : " (" + CondensedName + ")";
			var description = string.IsNullOrEmpty(Description)
				                  ? ""
				                  : ": " + Description;
			return icon + Name + nickname + description;
		}

		/// <summary>
		/// With onlyNull true, a text is copied only where this one is null or empty and the
		/// other's is not; with onlyNull false, any non-empty text from the other replaces it.
		/// Copied values go through the setters, so they are normalized too.
		/// </summary>
		public virtual void Merge(ISignature other, bool onlyNull = true)
		{
			if (other == null)
				return;

			if (CanMerge(Name, other.Name, onlyNull))
				Name = other.Name;

			if (CanMerge(CondensedName, other.CondensedName, onlyNull))
				CondensedName = other.CondensedName;

			if (CanMerge(Description, other.Description, onlyNull))
				Description = other.Description;

			// Because && binds tighter than ||, a negative Order is always replaced, even by
			// another negative. Otherwise the other's Order wins only when it is not negative and
			// onlyNull is false, so 3 and 5 stay 3 with onlyNull true and become 5 with false.
			if (Order < 0 || other.Order > -1 && !onlyNull)
				Order = other.Order;

			if (CanMerge(Icon, other.Icon, onlyNull))
				Icon = other.Icon;
		}

		private static bool CanMerge(string first, string second, bool onlyNull = true) => onlyNull
			                                                                                   ? string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(second)
			                                                                                   : !string.IsNullOrEmpty(second);
	}
}
