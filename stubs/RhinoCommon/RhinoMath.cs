// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: numeric constants and helpers.
using System;

namespace Rhino
{
    public static class RhinoMath
    {
        public const double UnsetValue = -1.23432101234321E+308;
        public const float UnsetSingle = -1.234321E+38f;
        public const double ZeroTolerance = 2.3283064365386963E-10;
        public const double SqrtEpsilon = 1.490116119385E-08;
        public const double DefaultAngleTolerance = Math.PI / 180.0;
        public const double Epsilon = 2.2204460492503131e-16;

        public static bool IsValidDouble(double x) => x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x);
        public static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
        public static double ToDegrees(double radians) => radians * 180.0 / Math.PI;
        public static double Clamp(double value, double bound1, double bound2) => Math.Max(Math.Min(bound1, bound2), Math.Min(value, Math.Max(bound1, bound2)));
        public static int Clamp(int value, int bound1, int bound2) => Math.Max(Math.Min(bound1, bound2), Math.Min(value, Math.Max(bound1, bound2)));
        public static bool EpsilonEquals(double x, double y, double epsilon) => Math.Abs(x - y) <= epsilon;

        /// <summary>Scale from one unit system to another.</summary>
        public static double UnitScale(UnitSystem from, UnitSystem to) => UnitSystemHelpers.Meters(from) / UnitSystemHelpers.Meters(to);
    }

    public enum UnitSystem
    {
        None = 0,
        Angstroms = 12,
        Nanometers = 13,
        Microns = 1,
        Millimeters = 2,
        Centimeters = 3,
        Decimeters = 14,
        Meters = 4,
        Dekameters = 15,
        Hectometers = 16,
        Kilometers = 5,
        Megameters = 17,
        Gigameters = 18,
        Microinches = 6,
        Mils = 7,
        Inches = 8,
        Feet = 9,
        Yards = 19,
        Miles = 10,
        NauticalMile = 22,
        LightYears = 23,
        Parsecs = 24,
        CustomUnits = 11,
        Unset = 255
    }

    static class UnitSystemHelpers
    {
        internal static double Meters(UnitSystem unit)
        {
            switch (unit)
            {
                case UnitSystem.Angstroms: return 1e-10;
                case UnitSystem.Nanometers: return 1e-9;
                case UnitSystem.Microns: return 1e-6;
                case UnitSystem.Millimeters: return 1e-3;
                case UnitSystem.Centimeters: return 1e-2;
                case UnitSystem.Decimeters: return 1e-1;
                case UnitSystem.Dekameters: return 10;
                case UnitSystem.Hectometers: return 100;
                case UnitSystem.Kilometers: return 1e3;
                case UnitSystem.Megameters: return 1e6;
                case UnitSystem.Gigameters: return 1e9;
                case UnitSystem.Microinches: return 2.54e-8;
                case UnitSystem.Mils: return 2.54e-5;
                case UnitSystem.Inches: return 0.0254;
                case UnitSystem.Feet: return 0.3048;
                case UnitSystem.Yards: return 0.9144;
                case UnitSystem.Miles: return 1609.344;
                case UnitSystem.NauticalMile: return 1852;
                case UnitSystem.LightYears: return 9.4607304725808e15;
                case UnitSystem.Parsecs: return 3.08567758e16;
                default: return 1.0;
            }
        }
    }
}
