/*
 * Translates between SelectableRhinoType flags and RhinoCommon ObjectType filter flags in both
 * directions by testing each source flag, collecting matching target flags in a list and merging
 * them into one value; the two mappings are not mirror images, so a round trip can change a value
 * (Frame comes back as Point).
 */
using RENDALOR.Helpers;
using Rhino.DocObjects;
using System.Collections.Generic;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    public static class SelectableRhinoTypeHelpers
    {
        public static ObjectType ToObjectType(this SelectableRhinoType toConvert)
        {
            List<ObjectType> types = new List<ObjectType>();
            // Nothing returns None straight away, before any HasFlag test.
            if (toConvert == SelectableRhinoType.Nothing)
                return ObjectType.None;
            // Any value containing all of Anything's bits maps to AnyObject and skips the per-type
            // mapping.
            if (toConvert.HasFlag(SelectableRhinoType.Anything)) 
                return ObjectType.AnyObject;
            // Frame has no Rhino counterpart, so frames are picked as point objects.
            if (toConvert.HasFlag(SelectableRhinoType.Point) || toConvert.HasFlag(SelectableRhinoType.Frame))
                types.Add(ObjectType.Point);
            if (toConvert.HasFlag(SelectableRhinoType.Curve))
                types.Add(ObjectType.Curve);
            if (toConvert.HasFlag(SelectableRhinoType.Surface))
                types.Add(ObjectType.Surface);
            // One Volume flag widens to two Rhino types so both Brep and Extrusion objects can be
            // picked.
            if (toConvert.HasFlag(SelectableRhinoType.Volume))
                types.AddRange(new ObjectType[] { ObjectType.Brep, ObjectType.Extrusion });
            if (toConvert.HasFlag(SelectableRhinoType.Mesh))
                types.Add(ObjectType.Mesh);
            return types.ConcatenateFlags<ObjectType>(out string objectTypes, ObjectType.None);
        }
        public static SelectableRhinoType ToSelectableRhinoType(this ObjectType toConvert)
        {
            List<SelectableRhinoType> myTypes = new List<SelectableRhinoType>();
            // AnyObject is matched only by equality, so a partial combination is mapped flag by
            // flag.
            if (toConvert == ObjectType.AnyObject) 
                return SelectableRhinoType.Anything;
            if (toConvert == ObjectType.None) 
                return SelectableRhinoType.Nothing;
            // Mesh vertex picks come back as Point.
            if (toConvert.HasFlag(ObjectType.Point) || toConvert.HasFlag(ObjectType.MeshVertex))
                myTypes.Add(SelectableRhinoType.Point);
            if (toConvert.HasFlag(ObjectType.Curve))
                myTypes.Add(SelectableRhinoType.Curve);
            if (toConvert.HasFlag(ObjectType.Surface))
                myTypes.Add(SelectableRhinoType.Surface);
            if (toConvert.HasFlag(ObjectType.Brep) || toConvert.HasFlag(ObjectType.Extrusion))
                myTypes.Add(SelectableRhinoType.Volume);
            if (toConvert.HasFlag(ObjectType.Mesh))
                myTypes.Add(SelectableRhinoType.Mesh);
            // For example, Brep|Curve yields Curve combined with Volume.
            return myTypes.ConcatenateFlags(out string typeNames, SelectableRhinoType.Nothing);
        }
    }
}
