/*
 * Keeps child signatures by Guid and offers them sorted by Order, deriving the parent's
 * obsolescence from its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Reflection
{
	public abstract class HierarchicalSignatureBase<T> : IdentifiableSignature where T : ISignature
	{
		public Dictionary<Guid, T> Children { get; set; } = new Dictionary<Guid, T>();

		protected HierarchicalSignatureBase(Guid id, string name, string condensedName = null,
			string description = null, int order = -1, string icon = null,
			bool isObsolete = false) : base(id, name, condensedName, description, order, icon,
													 isObsolete)
		{
		}
		protected HierarchicalSignatureBase(IIdentifiableSignature signature) :
			this(signature.Id, signature.Name, signature.CondensedName, signature.Description, signature.Order, signature.Icon, false) { }

		private T[] _orderedChildren;

		/// <summary>
		/// Built on first read and kept afterwards.
		/// </summary>
		public T[] OrderedChildren => _orderedChildren ?? (_orderedChildren = GetOrderedChildren<T>());
		/// <summary>
		/// Only children that are IdentifiableSignature and obsolete count, so any other child
		/// makes this false, and an empty Children makes it true.
		/// </summary>
		public override bool IsObsolete => Children.All(c => (c.Value as IdentifiableSignature)?.IsObsolete == true);

		public virtual TOrdered[] GetOrderedChildren<TOrdered>() where TOrdered : ISignature
		{
			var array = Children.Values.OfType<TOrdered>().ToArray();
			// Sorts array by a parallel array of Order keys; Array.Sort is unstable, so children
			// with equal Order come out in no set sequence.
			Array.Sort(array.Select(c => c.Order).ToArray(), array);
			return array;
		}
	}
}
