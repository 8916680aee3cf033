using System;
using IS = RENDALOR.UI.Interactivity.Selections.ISelectable;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
	public class GeometryBasedParentChangedArgs : EventArgs
	{
		/// <summary>
		/// The sender is passed through so handlers can tell which pick changed.
		/// </summary>
		public GeometryBasedParentChangedArgs(IS @object)
		{
			Object = @object;
		}

		public IS Object { get; }
	};
}
