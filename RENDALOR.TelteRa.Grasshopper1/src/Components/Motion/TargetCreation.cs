/*
 * Turns a curve into a list of motion targets plus a trace curve by handing it to
 * CurveHelpers.GetTargets. The short FromCurve overload forwards to the longer one, filling in no
 * guide, Axis.Z and no flip, so both overloads reach the helper the same way. The tolerance comes
 * in as a Length and is converted to a double before the call. The reflection attributes register
 * both overloads under one function set.
 */
using System;
using System.Collections.Generic;
using RENDALOR.TelteRa.RhinoCommon5.Spatial;
using RENDALOR.Motion.Settings;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Units.Length;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Motion
{
    using RENDALOR.Runtime.Converters;

    public static class TargetCreation
    {
        /// <summary>
        /// Both overloads use this id in their FunctionSet attributes, which groups them into one
        /// set; only the first overload gives the set's name, description and order.
        /// </summary>
        private const string FromCurveSet = "08c4cfea-1484-406a-843a-8e33511e9aa8";

        [FunctionSet(FromCurveSet, "From Curve", "Target", "Extracts motion targets from a curve.", 3, "", null)]
        [FunctionSuite("{368CCE5F-D7E8-4A40-B53A-6AE623149F0C}")]
        [Function("{7D68ED34-403D-4345-8F91-74F8627A94D4}", "Target", "Target", "", 0, "", false, null)]
        public static void FromCurve(
            [Default("Curve")] string alias,
            Rhino.Geometry.Curve curve,
            [Default(CurveDiscretization.ArcsAndLines)] CurveDiscretization discretization,
            [Default(0.001)] Length tolerance,
            [Default(null)] RENDALOR.Objects.Reference reference,
            [Default(true)] bool inWorld,
            [Rendered] out List<Target> target,
            out Rhino.Geometry.Curve trace)
        {
            // Supplies the guide-related defaults (no guide, Axis.Z, flip false) that this
            // overload does not expose, then defers to the full overload.
            FromCurve(alias, curve, discretization, tolerance, null, Axis.Z, false, reference, inWorld, out target, out trace);
        }

        [Function("{333016C1-3929-47A4-A5EA-D312D8E2D22F}", "Target", "Target", "", 1, "", false, null)]
        [FunctionSet(FromCurveSet)]
        public static void FromCurve(
            [Default("Curve")] string alias,
            Rhino.Geometry.Curve curve,
            [Default(CurveDiscretization.ArcsAndLines)] CurveDiscretization discretization,
            [Default(0.001)] Length tolerance,
            [Default(null)] Rhino.Geometry.GeometryBase guide,
            [Default(Axis.Z)] Axis axis,
            [Default(false)] bool flip,
            [Default(null)] RENDALOR.Objects.Reference reference,
            [Default(true)] bool inWorld,
            [Rendered] out List<Target> target,
            out Rhino.Geometry.Curve trace)
        {
            // Two positional arguments are passed as null, and the alias goes last; trace is
            // filled by the helper alongside the returned target list.
            target = RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.CurveHelpers.GetTargets(curve, discretization, Converter<Length, double>.From(tolerance), null, null, out trace, guide, axis, flip, reference, inWorld, alias);
        }

    }
}
