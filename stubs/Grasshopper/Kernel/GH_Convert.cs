// Stand-in for Grasshopper (the host program), not the real one: conversions between plain values and goo.
using System;
using System.Drawing;
using System.Globalization;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_Conversion { Primary = 0, Secondary = 1, Both = 2 }

    public static class GH_Convert
    {
        static object Unwrap(object data) => data is IGH_Goo goo ? goo.ScriptVariable() : data;

        public static bool ToDouble(object data, out double destination, GH_Conversion conversion_level)
        {
            destination = 0;
            switch (Unwrap(data))
            {
                case double d: destination = d; return true;
                case float f: destination = f; return true;
                case int i: destination = i; return true;
                case long l: destination = l; return true;
                case short s: destination = s; return true;
                case decimal m: destination = (double)m; return true;
                case bool b when conversion_level != GH_Conversion.Primary: destination = b ? 1 : 0; return true;
                case string text when conversion_level != GH_Conversion.Primary: return double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out destination);
                default: return false;
            }
        }

        public static bool ToInt32(object data, out int destination, GH_Conversion conversion_level)
        {
            destination = 0;
            switch (Unwrap(data))
            {
                case int i: destination = i; return true;
                case long l when l >= int.MinValue && l <= int.MaxValue: destination = (int)l; return true;
                case short s: destination = s; return true;
                case double d when conversion_level != GH_Conversion.Primary && !double.IsNaN(d) && Math.Abs(d) < int.MaxValue: destination = (int)Math.Round(d); return true;
                case float f when conversion_level != GH_Conversion.Primary && !float.IsNaN(f) && Math.Abs(f) < int.MaxValue: destination = (int)Math.Round(f); return true;
                case bool b when conversion_level != GH_Conversion.Primary: destination = b ? 1 : 0; return true;
                case string text when conversion_level != GH_Conversion.Primary:
                    if (int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out destination)) return true;
                    if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var d2)) { destination = (int)Math.Round(d2); return true; }
                    return false;
                default: return false;
            }
        }

        public static bool ToBoolean(object data, out bool destination, GH_Conversion conversion_level)
        {
            destination = false;
            switch (Unwrap(data))
            {
                case bool b: destination = b; return true;
                case int i when conversion_level != GH_Conversion.Primary: destination = i != 0; return true;
                case double d when conversion_level != GH_Conversion.Primary: destination = d != 0; return true;
                case string text when conversion_level != GH_Conversion.Primary:
                    switch (text.Trim().ToLowerInvariant())
                    {
                        case "true": case "yes": case "1": case "t": case "y": destination = true; return true;
                        case "false": case "no": case "0": case "f": case "n": destination = false; return true;
                        default: return false;
                    }
                default: return false;
            }
        }

        public static bool ToString(object data, out string destination, GH_Conversion conversion_level)
        {
            var value = Unwrap(data);
            destination = null;
            if (value == null) return false;
            if (value is string s) { destination = s; return true; }
            if (conversion_level == GH_Conversion.Primary) return false;
            destination = value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : (data is IGH_Goo goo ? goo.ToString() : value.ToString());
            return true;
        }

        public static bool ToColor(object data, out Color destination, GH_Conversion conversion_level)
        {
            destination = Color.Empty;
            switch (Unwrap(data))
            {
                case Color c: destination = c; return true;
                case int argb when conversion_level != GH_Conversion.Primary: destination = Color.FromArgb(argb); return true;
                case string text when conversion_level != GH_Conversion.Primary:
                    var named = Color.FromName(text.Trim());
                    if (named.IsKnownColor) { destination = named; return true; }
                    var parts = text.Split(',');
                    if (parts.Length >= 3 && parts.Length <= 4)
                    {
                        var values = new int[parts.Length];
                        for (int i = 0; i < parts.Length; i++) if (!int.TryParse(parts[i].Trim(), out values[i])) return false;
                        destination = parts.Length == 3 ? Color.FromArgb(values[0], values[1], values[2]) : Color.FromArgb(values[0], values[1], values[2], values[3]);
                        return true;
                    }
                    return false;
                default: return false;
            }
        }

        public static System.Drawing.Point ToPoint(PointF point) => new System.Drawing.Point((int)Math.Round(point.X), (int)Math.Round(point.Y));

        /// <summary>Wraps a value in the goo the host uses for its type; anything else goes into an object wrapper.</summary>
        public static IGH_Goo ToGoo(object data)
        {
            switch (data)
            {
                case null: return null;
                case IGH_Goo goo: return goo;
                case double d: return new GH_Number(d);
                case float f: return new GH_Number(f);
                case int i: return new GH_Integer(i);
                case long l when l >= int.MinValue && l <= int.MaxValue: return new GH_Integer((int)l);
                case bool b: return new GH_Boolean(b);
                case string s: return new GH_String(s);
                case Guid g: return new GH_Guid(g);
                case DateTime t: return new GH_Time(t);
                case Color c: return new GH_Colour(c);
                case Point3d p: return new GH_Point(p);
                case Point3f pf: return new GH_Point(pf);
                case Vector3d v: return new GH_Vector(v);
                case Plane pl: return new GH_Plane(pl);
                case Line ln: return new GH_Line(ln);
                case Arc a: return new GH_Arc(a);
                case Circle ci: return new GH_Circle(ci);
                case Interval iv: return new GH_Interval(iv);
                case Transform x: return new GH_Transform(x);
                case Box bx: return new GH_Box(bx);
                case Rectangle3d r: return new GH_Rectangle(r);
                case Rhino.Display.DisplayMaterial m: return new GH_Material(m);
                case Curve cv: return new GH_Curve(cv);
                case Mesh me: return new GH_Mesh(me);
                case Brep br: return new GH_Brep(br);
                case Surface su: return new GH_Surface(su);
                case Rhino.Geometry.Point pt: return new GH_Point(pt.Location);
                default: return new GH_ObjectWrapper(data);
            }
        }
    }
}
