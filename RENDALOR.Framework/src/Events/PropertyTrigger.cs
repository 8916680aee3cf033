/*
 * A concrete Trigger subtype with no members, so it can be instantiated directly.
 */
namespace RENDALOR.Events
{
	public class PropertyTrigger : Trigger
	{
		public PropertyTrigger() : base()
		{
		}
	}
}
