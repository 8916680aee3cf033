using System;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.UI.Interactivity.Selections;
using Rhino.DocObjects;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    /// <summary>
    /// A selectable object that can be drawn in Rhino and can point back to a document object and
    /// to a parent.
    /// </summary>
    public interface IRhinoSelectable : ISelectable, IRhinoDisplayable
    {   
        /// <summary>
        /// Gets triggered when parent changed.
        /// </summary>
        event EventHandler<GeometryBasedParentChangedArgs>? ParentChanged;

        /// <summary>
        /// Parent object identity.
        /// </summary>
        Guid? ParentIdentity { get; }

        /// <summary>
        /// Action to call when an object changed.
        /// </summary>
        Action? OnDocumentObjectChanged { get; set; }

        /// <summary>
        /// Gets the referenced document object identity.
        /// </summary>
        Guid? ReferencedDocumentObjectId { get; }

        /// <summary>
        /// The type of referenced object.
        /// </summary>
        ObjectType? ReferencedDocumentObjectType { get; }
    }
}
