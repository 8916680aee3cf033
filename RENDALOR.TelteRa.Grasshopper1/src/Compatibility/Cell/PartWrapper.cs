/*
 * Wraps an object-graph entity as Grasshopper goo so parts, joints and connections can pass along
 * wires. CastFrom accepts another PartWrapper, a ControllerWrapper holding a Part, or a bare
 * entity, and stores each through FromEntity; anything else goes to the Wrapper base. CastTo picks
 * an output by the runtime kind of Value. Vertices give a world plane or point, and a Part with a
 * session visual can give one merged mesh. Joints give a plane or a number. Connections give their
 * target's plane or point. Exceptions are swallowed and the base conversion is tried instead.
 */
using System;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;
using RENDALOR.Communications;
using RENDALOR.Objects;
using RENDALOR.Objects.Parts;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;
using RENDALOR.UI.Display;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;
using Newtonsoft.Json.Linq;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.Units;
using RENDALOR.TelteRa.RhinoCommon5.Display;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell
{
    public class PartWrapper : Wrapper<IObjectGraphEntity>
    {
        public PartWrapper()
            : base("Part", "Mechanical part.")
        { }

        /// <summary>
        /// A ControllerWrapper is taken only when its value is a Part; otherwise the
        /// ControllerWrapper itself falls through to the entity test and then to base.CastFrom.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source is PartWrapper wrapper)
                return FromEntity(wrapper.Value);
            if (source is ControllerWrapper controller
                && controller.Value is Part part)
                return FromEntity(part);
            if (source is IObjectGraphEntity entity)
                return FromEntity(entity);
            return base.CastFrom(source);
        }

        /// <summary>
        /// Always returns true and makes no null check, so a PartWrapper whose Value is null passes
        /// that null on.
        /// </summary>
        private bool FromEntity(IObjectGraphEntity part)
        {
            Value = part;
            return true;
        }

        /// <summary>
        /// Branches test whether TTarget can hold a goo type, so a broad target such as IGH_Goo
        /// matches the first branch reached; for a Part with a visual, that is the mesh.
        /// </summary>
        public override bool CastTo<TTarget>(ref TTarget result)
        {
            try
            {
                // Vertex is checked first, so a value that is also a Joint or Connection is
                // converted as a vertex.
                if (Value is IObjectGraphVertex vertex)
                {
                    if (typeof(TTarget).IsAssignableFrom(typeof(GH_Mesh))
                        && vertex is Part part
                        && GrasshopperSession.Current.Visuals.TryGetVisual(part, out IVisual visual))
                    {
                        var multiMesh = new Mesh();
                        // The cast to PartVisual throws for any other visual type, and the catch
                        // turns that into the base conversion. Each mesh is duplicated so the
                        // result shares no instance with the visual; an empty body still returns
                        // an empty mesh.
                        foreach (Mesh newMesh in ((PartVisual)visual).ActuatedBody.ToList())
                        {
                            multiMesh.Append(newMesh.DuplicateMesh());
                        }
                        result = (TTarget)(object)new GH_Mesh(multiMesh);
                        return true;
                    }
                    else if (typeof(TTarget).IsAssignableFrom(typeof(GH_Plane)))
                    {
                        Plane pln = RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(vertex.LocationInWorld());
                        result = (TTarget)(object)new GH_Plane(pln);
                        return true;
                    }
                    else if (typeof(TTarget).IsAssignableFrom(typeof(GH_Point)))
                    {
                        Plane temp = RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(vertex.LocationInWorld());
                        Point3d loc = temp.Origin;
                        result = (TTarget)(object)new GH_Point(loc);
                        return true;
                    }
                }
                else if (Value is Joint joint)
                {
                    if (typeof(TTarget).IsAssignableFrom(typeof(GH_Plane)))
                    {
                        Plane pln = RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(joint.LocationInWorld());
                        result = (TTarget)(object)new GH_Plane(pln);
                        return true;
                    }
                    else if (typeof(TTarget).IsAssignableFrom(typeof(GH_Number)))
                    {
                        // The joint position's inner value is returned as is, with no unit
                        // conversion here.
                        double distance = joint.Position.Value.Value;
                        result = (TTarget)(object)new GH_Number(distance);
                        return true;
                    }
                }
                else if (Value is Connection conn)
                {
                    if (typeof(TTarget).IsAssignableFrom(typeof(GH_Plane)))
                    {
                        // Uses the location of the connection's target.
                        Plane pln = RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(conn.Target.LocationInWorld());
                        result = (TTarget)(object)new GH_Plane(pln);
                        return true;
                    }
                    else if (typeof(TTarget).IsAssignableFrom(typeof(GH_Point)))
                    {
                        Point3d loc = RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(conn.Target.LocationInWorld()).Origin;
                        result = (TTarget)(object)new GH_Point(loc);
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached when no branch matched or a step threw; for example, a Part without a visual
            // asked for GH_Mesh fails the plane and point tests and lands here.
            return base.CastTo(ref result);
        }
    }
}
