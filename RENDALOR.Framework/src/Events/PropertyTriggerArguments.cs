/*
 * Trigger arguments with a settable property alias alongside the inherited Identity.
 */
using System;

namespace RENDALOR.Events
{
	public class PropertyTriggerArguments : Arguments
	{
		public String PropertyAlias { get; set; }
	}
}
