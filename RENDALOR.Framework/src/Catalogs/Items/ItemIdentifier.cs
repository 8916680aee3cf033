/*
 * Identifies an item by the base Identifier plus a repository id, and treats two identifiers as
 * equal when the base comparison matches or their repository ids match ignoring case.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Catalogs.Items
{
	[DataContract]
	public partial class ItemIdentifier : Identifier, IEquatable<ItemIdentifier>
	{
		[Newtonsoft.Json.JsonConstructor]
		protected ItemIdentifier() { }

		public ItemIdentifier(string alias) : base(alias) { }

		public ItemIdentifier(string alias, string repositoryId) : base(alias)
		{
			RepositoryId = repositoryId;
		}

		public ItemIdentifier(string alias, Guid guid, string repositoryId) : base(alias, guid)
		{
			RepositoryId = repositoryId;
		}

		/// <summary>
		/// Copies the alias and repository id; when retainGuid is false the copy gets a new random
		/// GUID instead of the clonee's.
		/// </summary>
		public ItemIdentifier(ItemIdentifier clonee, bool retainGuid) : this(clonee.Alias, (retainGuid ? clonee.GUID : Guid.NewGuid()), clonee.RepositoryId)
		{
		}

		[DataMember]
		public string RepositoryId { get; set; }

		public override bool Equals(object other) => Equals(other as ItemIdentifier);
		public bool Equals(ItemIdentifier other)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			if (base.Equals(other)) return true;
			// A null repository id never matches, even when the other identifier's is also null.
			if (RepositoryId == null) return false;
			return string.Equals(RepositoryId, other.RepositoryId, StringComparison.OrdinalIgnoreCase);
		}
	}
}
