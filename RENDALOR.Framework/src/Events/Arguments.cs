/*
 * Base argument type for Trigger handlers; Identity is set only by the Identifier constructor.
 */
using RENDALOR.Extensibility;
using System;

namespace RENDALOR.Events
{
	public class Arguments : EventArgs
	{
		public Arguments(){}
		public Arguments(Identifier id) => this.Identity = id;
		public Identifier Identity { get; }
	}
}
