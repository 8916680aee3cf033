/*
 * Carries the selectable object whose parent geometry changed, and is sent with the ParentChanged
 * event.
 */
using System;
using ISelectable = RENDALOR.UI.Interactivity.Selections.ISelectable;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
	public class GeometryBasedParentChangedArgs : EventArgs
	{
		public GeometryBasedParentChangedArgs(ISelectable @object)
		{
			Object = @object;
		}

		public ISelectable Object { get; }
	};
}
