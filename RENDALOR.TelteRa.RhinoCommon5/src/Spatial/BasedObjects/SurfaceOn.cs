/*
 * Base for references to a surface carried by a parent object. It passes true to every
 * GeometryBased constructor and reports Surface as the referenced document object type for all
 * subclasses.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Rhino.DocObjects;
using Rhino.Geometry;


namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
    [DataContract]
    public abstract class SurfaceOn<TParent> : GeometryBased<TParent, Surface>
        where TParent : class
    {
        [JsonConstructor]
        protected SurfaceOn(Guid? parentIdentity) : base(parentIdentity, true)
        {
        }

        protected SurfaceOn(TParent parent,
            Guid? parentIdentity) : base(parent, parentIdentity, true)
        {
        }

        public override ObjectType? ReferencedDocumentObjectType => ObjectType.Surface;
    }
}
