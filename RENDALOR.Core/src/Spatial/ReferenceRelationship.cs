/*
 * Each relationship has an explicit number and a display text; Unset is -1, so
 * default(ReferenceRelationship) is Approach, 0, not Unset.
 */
#region

using RENDALOR;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Units;

#endregion

namespace RENDALOR.Spatial;

public enum ReferenceRelationship
{
	[EnumDescription("unset")]
	Unset = -1,
	[EnumDescription("in approach of")]
	Approach = 0,
	[EnumDescription("away from")]
	Away = 1,
	[EnumDescription("towards")]
	Towards = 2,
	[EnumDescription("along")]
	Along = 3,
	[EnumDescription("around")]
	Around = 4,
	[EnumDescription("by an axis offset of")]
	AxisOffset = 5
}
