/*
 * Carries the kind of operation plus optional lists of new and old items. The single-item
 * constructors wrap each item in a one-element list and chain to the list constructors. The list
 * constructors chain down to the one that sets Action, so NewItems and OldItems stay null unless a
 * constructor assigns them.
 */
using RENDALOR.Events;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RENDALOR.Collections
{
	public class CollectionEventArguments : Arguments
	{
		public CollectionEventArguments(CollectionOperation action) { this.Action = action; }
        /// <summary>
        /// A single changed item is stored as NewItems; OldItems stays null.
        /// </summary>
        public CollectionEventArguments(CollectionOperation action, Object changedItem) : this(action, new List<Object>() { changedItem }) { }
        public CollectionEventArguments(CollectionOperation action, IList newItems) : this(action) => this.NewItems = newItems;

        public CollectionEventArguments(CollectionOperation action, Object newItem, Object oldItem) : this(action, new List<Object>() { newItem }, new List<Object>() { oldItem }) { }
        /// <summary>
        /// Chains to the two-argument list constructor for Action and NewItems, then sets OldItems.
        /// </summary>
        public CollectionEventArguments(CollectionOperation action, IList newItems, IList oldItems) : this(action, newItems) => this.OldItems = oldItems;

        public CollectionOperation Action { get; }
		public IList NewItems { get; }
		public IList OldItems { get; }
	}
}
