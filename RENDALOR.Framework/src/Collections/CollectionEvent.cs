/*
 * A concrete Trigger subtype with no members of its own, so it can be instantiated.
 */
using RENDALOR.Events;

namespace RENDALOR.Collections
{
	public class CollectionEvent : Trigger
	{
		public CollectionEvent() : base()
		{
		}
	}
}
