/*
 * Turns text such as "12.5 mm", "1e3" or an expression into unit-typed measurement values, and
 * holds the lookup tables that make this work. TryParseUnitizedValue strips spaces, reads a bare
 * number as Absolute.abs, then tries MeasurementFromString and finally expression parsing. Each
 * MeasurementFromString overload uses DecomposeUnitString to split the leading number from the
 * suffix, looks the suffix up in UnitSuffixMap and builds the mapped type from the double. The
 * generic overload also converts into the requested type through system units. The static
 * constructor caches that generic method for the Type overload and fills MeasurementUnitsRegister,
 * which GetMeasurementUnits reads.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;

using RENDALOR.Numerics.Expressions;
using Density = Measurement.Units.Density2;

namespace RENDALOR.Units
{
    public static class Helpers
    {
        /// <summary>
        /// Characters counted as part of the leading number. Because 'E', 'e', ',', '-' and space
        /// are included, "1.5e-3m" splits into "1.5e-3" and "m", and "12.5 mm" into "12.5 " and
        /// "mm". '+' is not in the set, so "+5mm" gets a numeric part of length 0 and fails to
        /// parse.
        /// </summary>
        private static readonly char[] NumberChars
            = new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0', '-', '.', ',', ' ', 'E', 'e' };
        /// <summary>
        /// Cached handle to the generic MeasurementFromString&lt;TType&gt;, filled by the static
        /// constructor and closed over a runtime type by the MeasurementFromString(string, Type)
        /// overload.
        /// </summary>
        private static readonly MethodInfo _genericMethod;

        /// <summary>
        /// Per-quantity tolerance keyed by the quantity type, with each tolerance stored as a value
        /// in one unit of that quantity. Most entries are 1e-6; Angle and AngularSpeed use 1e-5 in
        /// their rad-based units.
        /// </summary>
        public static Dictionary<Type, IUnitizedValue> DefaultEpsilons = new Dictionary<Type, IUnitizedValue>
        {
            { typeof(Absolute.Absolute),                                (Absolute.abs)1e-6 },
            { typeof(Acceleration.AngularAcceleration),                 (Acceleration.rad_s2)1e-6 },
            { typeof(Acceleration.LinearAcceleration),                 (Acceleration.m_s2)1e-6 },
            { typeof(Angle.Angle),                                      (Angle.rad)1e-5 },
            { typeof(Density.Density),                                  (Density.KilogramPerCubicMetre)1e-6 },
            { typeof(Electrical.ElectricCapacitance),                   (Electrical.F)1e-6 },
            { typeof(Electrical.ElectricCharge),                        (Electrical.C)1e-6 },
            { typeof(Electrical.ElectricCurrent),                       (Electrical.A)1e-6 },
            { typeof(Electrical.ElectricField),                         (Electrical.V_m)1e-6 },
            { typeof(Electrical.ElectricInductance),                    (Electrical.H)1e-6 },
            { typeof(Electrical.ElectricPower),                         (Electrical.W)1e-6 },
            { typeof(Electrical.ElectricResistance),                    (Electrical.ohm)1e-6 },
            { typeof(Electrical.ElectricResistivity),                   (Electrical.ohm_m)1e-6 },
            { typeof(Electrical.ElectricTension),                       (Electrical.Voltage)1e-6 },
            { typeof(Energy.Energy),                                    (Energy.J)1e-6 },
            { typeof(Force.Force),                                      (Force.N)1e-6 },
            { typeof(Frequency.Frequency),                              (Frequency.Hz)1e-6 },
            { typeof(Length.Length),                                    (Length.m)1e-6 },
            { typeof(Mass.Mass),                                        (Mass.kg)1e-6 },
            { typeof(Pressure.Pressure),                                (Pressure.Pascal)1e-6 },
            { typeof(Speed.AngularSpeed),                               (Speed.rad_s)1e-5 },
            { typeof(Speed.LinearSpeed),                                (Speed.m_s)1e-6 },
            { typeof(Temperature.Temperature),                          (Temperature.Kelvin)1e-6 },
            { typeof(Time.Time),                                        (Time.s)1e-6 },
            { typeof(Torque.Torque),                                    (Torque.NewtonMeter)1e-6 },
            { typeof(Volume.Volume),                                    (Volume.CubicMeter)1e-6 },
        };

        /// <summary>
        /// Maps a unit suffix to the unit type that MeasurementFromString instantiates. Lookup uses
        /// the default string comparer, so it is exact and case-sensitive: "m" finds Length.m, but
        /// "M" finds nothing. The whole suffix must match, so "mm/s" is never confused with "mm" or
        /// "m". Several spellings can share one type, as "m/s²", "m_s2" and "m/s2" do.
        /// TryParseUnitizedValue removes spaces before the lookup, so a key containing a space
        /// could never match on that path. A duplicate key makes the initializer throw, and the
        /// whole class then fails to initialize.
        /// </summary>
        public static Dictionary<string, Type> UnitSuffixMap = new Dictionary<string, Type>
        {
            { "abs",    typeof(Absolute.abs) },

            { "°/s²",   typeof(Acceleration.deg_s2) },
            { "deg_s2", typeof(Acceleration.deg_s2) },
            { "deg/s2", typeof(Acceleration.deg_s2) },

            { "rad/s²",  typeof(Acceleration.rad_s2) },
            { "rad_s2",  typeof(Acceleration.rad_s2) },
            { "rad/s2",  typeof(Acceleration.rad_s2) },

            { "mm/s²",  typeof(Acceleration.MillimetresPerSecondSquared) },
            { "mm_s2",  typeof(Acceleration.MillimetresPerSecondSquared) },
            { "mm/s2",  typeof(Acceleration.MillimetresPerSecondSquared) },

            { "cm/s²",  typeof(Acceleration.CentimetresPerSecondSquared) },
            { "cm_s2",  typeof(Acceleration.CentimetresPerSecondSquared) },
            { "cm/s2",  typeof(Acceleration.CentimetresPerSecondSquared) },

            { "m/s²",   typeof(Acceleration.m_s2) },
            { "m_s2",   typeof(Acceleration.m_s2) },
            { "m/s2",   typeof(Acceleration.m_s2) },

            { "inch/s²", typeof(Acceleration.inch_s2) },
            { "inch_s2", typeof(Acceleration.inch_s2) },
            { "inch/s2", typeof(Acceleration.inch_s2) },

            { "ft/s²",  typeof(Acceleration.FootPerSecondSquared) },
            { "ft_s2",  typeof(Acceleration.FootPerSecondSquared) },
            { "ft/s2",  typeof(Acceleration.FootPerSecondSquared) },

            { "°",      typeof(Angle.deg) },
            { "deg",    typeof(Angle.deg) },

            { "quad",   typeof(Angle.quad) },

            { "rad",    typeof(Angle.rad) },

            { "rot",    typeof(Angle.Rotation) },

            { "kg/dm3", typeof(Density.KilogramPerCubicDecimetre) },
            { "kg_dm3", typeof(Density.KilogramPerCubicDecimetre) },

            { "kg/m3",  typeof(Density.KilogramPerCubicMetre) },
            { "kg_m3",  typeof(Density.KilogramPerCubicMetre) },

            { "kg/L",   typeof(Density.KilogramPerLitre) },
            { "kg_L",   typeof(Density.KilogramPerLitre) },

            { "g/mL",   typeof(Density.GramPerMillilitre) },
            { "g_mL",   typeof(Density.GramPerMillilitre) },

            { "g/cc",   typeof(Density.GramPerCubicCentimetre) },
            { "g_cm3",  typeof(Density.GramPerCubicCentimetre) },
            { "g/cm3",  typeof(Density.GramPerCubicCentimetre) },

            { "t/m3",   typeof(Density.TonnePerCubicMetre) },
            { "t_m3",   typeof(Density.TonnePerCubicMetre) },

            { "F",      typeof(Electrical.F) },

            { "C",      typeof(Electrical.C) },

            { "A",      typeof(Electrical.A) },
            
            { "V/m",    typeof(Electrical.V_m) },
            { "V_m",    typeof(Electrical.V_m) },

            { "H",      typeof(Electrical.H) },
            { "W",      typeof(Electrical.W) },

            { "Ω",      typeof(Electrical.ohm) },
            { "ohm",    typeof(Electrical.ohm) },

            { "Ω/m",    typeof(Electrical.ohm_m) },
            { "ohm_m",  typeof(Electrical.ohm_m) },
            { "ohm/m",  typeof(Electrical.ohm_m) },

            { "V",      typeof(Electrical.Voltage) },

            { "J",      typeof(Energy.J) },

            { "N",      typeof(Force.N) },

            { "kg·m/s²",typeof(Force.KilogramMeterPerSecondSquared) },
            { "kgm_s2", typeof(Force.KilogramMeterPerSecondSquared) },
            { "kgm/s2", typeof(Force.KilogramMeterPerSecondSquared) },

            { "Hz",     typeof(Frequency.Hz) },

            { "nm",     typeof(Length.Nanometer) },
            { "um",     typeof(Length.Micrometer) },
            { "mm",     typeof(Length.mm) },
            { "cm",     typeof(Length.Centimetre) },
            { "dm",     typeof(Length.Decimetre) },
            { "m",      typeof(Length.m) },
            { "dam",    typeof(Length.Decametre) },
            { "hm",     typeof(Length.Hectometre) },
            { "km",     typeof(Length.Kilometre) },
            { "th",     typeof(Length.Thou) },
            { "in",     typeof(Length.Inch) },
            { "inch",   typeof(Length.Inch) },
            { "ft",     typeof(Length.Foot) },
            { "yd",     typeof(Length.Yard) },
            { "mi",     typeof(Length.Mile) },
            { "nmi",    typeof(Length.NauticalMile) },

            { "kg",     typeof(Mass.kg) },
            { "g",      typeof(Mass.Gram) },
            { "mg",     typeof(Mass.Milligram) },

            { "Pa",     typeof(Pressure.Pascal) },

            { "kg/m·s²",typeof(Pressure.KilogramPerMeterSecondSquared) },
            { "kg_ms2", typeof(Pressure.KilogramPerMeterSecondSquared) },
            { "kg/ms2", typeof(Pressure.KilogramPerMeterSecondSquared) },

            { "N/m²",   typeof(Pressure.NewtonsPerSquareMetre) },
            { "N_m2",   typeof(Pressure.NewtonsPerSquareMetre) },
            { "N/m2",   typeof(Pressure.NewtonsPerSquareMetre) },

            { "psi",    typeof(Pressure.PoundsPerSquareInch) },

            { "bar",    typeof(Pressure.Bar) },

            { "MPa",    typeof(Pressure.Megapascal) },

            { "°/s",    typeof(Speed.deg_s) },
            { "deg_s",  typeof(Speed.deg_s) },
            { "deg/s",  typeof(Speed.deg_s) },

            { "rad/s",  typeof(Speed.rad_s) },
            { "rad_s",  typeof(Speed.rad_s) },

            { "rot/s",  typeof(Speed.rot_s) },
            { "rot_s",  typeof(Speed.rot_s) },

            { "°/min",  typeof(Speed.deg_min) },
            { "deg_min",typeof(Speed.deg_min) },
            { "deg/min",typeof(Speed.deg_min) },

            { "rad/min",typeof(Speed.rad_min) },
            { "rad_min",typeof(Speed.rad_min) },

            { "rot/min",typeof(Speed.rot_min) },
            { "rot_min",typeof(Speed.rot_min) },

            { "mm/s",   typeof(Speed.MillimetrePerSecond) },
            { "mm_s",   typeof(Speed.MillimetrePerSecond) },

            { "cm/s",   typeof(Speed.CentimetrePerSecond) },
            { "cm_s",   typeof(Speed.CentimetrePerSecond) },

            { "m/s",    typeof(Speed.m_s) },
            { "m_s",    typeof(Speed.m_s) },

            { "inch/s", typeof(Speed.inch_s) },
            { "inch_s", typeof(Speed.inch_s) },

            { "ft/s",   typeof(Speed.FeetPerSecond) },
            { "ft_s",   typeof(Speed.FeetPerSecond) },

            { "mm/min", typeof(Speed.mm_min) },
            { "mm_min", typeof(Speed.mm_min) },

            { "km/h",   typeof(Speed.KilometresPerHour) },
            { "kph",    typeof(Speed.KilometresPerHour) },

            { "mph",    typeof(Speed.MilesPerHour) },

            { "K",      typeof(Temperature.Kelvin) },

            { "°C",     typeof(Temperature.Celsius) },
            { "degC",   typeof(Temperature.Celsius) },

            { "°F",     typeof(Temperature.Fahrenheit) },
            { "degF",   typeof(Temperature.Fahrenheit) },

            { "ns",     typeof(Time.Nanoseconds) },
            { "us",     typeof(Time.Microseconds) },
            { "ms",     typeof(Time.ms) },
            { "s",      typeof(Time.s) },
            { "min",    typeof(Time.Minutes) },
            { "h",      typeof(Time.Hours) },
            { "d",      typeof(Time.Days) },

            { "N·m",    typeof(Torque.NewtonMeter) },
            { "Nm",     typeof(Torque.NewtonMeter) },

            { "uL",     typeof(Volume.MicroLitre) },
            { "mL",     typeof(Volume.MilliLitre) },
            { "cL",     typeof(Volume.CentiLitre) },
            { "dL",     typeof(Volume.Deciliter) },
            { "L",      typeof(Volume.Liter) },

            { "mm3",    typeof(Volume.CubicMillimeter) },
            { "cm3",    typeof(Volume.CubicCentimetre) },
            { "dm3",    typeof(Volume.CubicDecimetre) },
            { "m3",     typeof(Volume.CubicMeter) },
        };


        /// <summary>
        /// Maps a quantity interface, such as Length.ILength, to the unit types of that quantity,
        /// in the order listed below. It is filled only by the static constructor, and
        /// GetMeasurementUnits reads it after walking from a concrete type to its interface.
        /// </summary>
        internal static Dictionary<Type, Type[]> MeasurementUnitsRegister;
        /// <summary>
        /// The first step throws if there is not exactly one static generic method named
        /// MeasurementFromString. Adding a second generic overload with that name would make type
        /// initialization fail, and with it every member of Helpers.
        /// </summary>
        static Helpers()
        { 
            // Single filters on IsGenericMethod, so the two non-generic overloads with the same
            // name are skipped.
            _genericMethod = typeof(Helpers).GetTypeInfo()
                .GetDeclaredMethods("MeasurementFromString")
                .Single(m => m.IsGenericMethod && m.IsStatic);

            // Each Add throws on a key that is already present. A quantity therefore has to be
            // registered exactly once, with all of its units in one array.
            MeasurementUnitsRegister = new Dictionary<Type, Type[]>();
            MeasurementUnitsRegister.Add(typeof(Absolute.IAbsolute), new Type[]
            { 
                typeof(Absolute.abs),
            });
            MeasurementUnitsRegister.Add(typeof(Acceleration.IAngularAcceleration), new Type[]
            { 
                typeof(Acceleration.deg_s2),
                typeof(Acceleration.rad_s2),
            });
            MeasurementUnitsRegister.Add(typeof(Acceleration.ILinearAcceleration), new Type[]
            { 
                typeof(Acceleration.MillimetresPerSecondSquared),
                typeof(Acceleration.CentimetresPerSecondSquared),
                typeof(Acceleration.m_s2),
                typeof(Acceleration.inch_s2),
                typeof(Acceleration.FootPerSecondSquared),
            });
            MeasurementUnitsRegister.Add(typeof(Angle.IAngle), new Type[]
            {
                typeof(Angle.deg),
                typeof(Angle.quad),
                typeof(Angle.rad),
                typeof(Angle.Rotation)
            });
            MeasurementUnitsRegister.Add(typeof(Density.IDensity), new Type[]
            {
                typeof(Density.KilogramPerCubicDecimetre),
                typeof(Density.KilogramPerCubicMetre),
                typeof(Density.KilogramPerLitre),
                typeof(Density.GramPerMillilitre),
                typeof(Density.GramPerCubicCentimetre),
                typeof(Density.TonnePerCubicMetre),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricCapacitance), new Type[]
            {
                typeof(Electrical.F),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricCharge), new Type[]
            {
                typeof(Electrical.C),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricCurrent), new Type[]
            {
                typeof(Electrical.A),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricField), new Type[]
            {
                typeof(Electrical.V_m),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricInductance), new Type[]
            {
                typeof(Electrical.H),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricPower), new Type[]
            {
                typeof(Electrical.W),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricResistance), new Type[]
            {
                typeof(Electrical.ohm),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricResistivity), new Type[]
            {
                typeof(Electrical.ohm_m),
            });
            MeasurementUnitsRegister.Add(typeof(Electrical.IElectricTension), new Type[]
            {
                typeof(Electrical.Voltage),
            });
            MeasurementUnitsRegister.Add(typeof(Energy.IEnergy), new Type[]
            {
                typeof(Energy.J),
            });
            MeasurementUnitsRegister.Add(typeof(Force.IForce), new Type[]
            {
                typeof(Force.N),
                typeof(Force.KilogramMeterPerSecondSquared),
            });
            MeasurementUnitsRegister.Add(typeof(Frequency.IFrequency), new Type[]
            {
                typeof(Frequency.Hz),
            });
            // Imperial lengths follow the metric ones here. Callers of GetMeasurementUnits get
            // this array as it stands, in this order.
            MeasurementUnitsRegister.Add(typeof(Length.ILength), new Type[]
            {
                typeof(Length.Nanometer),
                typeof(Length.Micrometer),
                typeof(Length.mm),
                typeof(Length.Centimetre),
                typeof(Length.Decimetre),
                typeof(Length.m),
                typeof(Length.Decametre),
                typeof(Length.Hectometre),
                typeof(Length.Kilometre),
                typeof(Length.Thou),
                typeof(Length.Inch),
                typeof(Length.Foot),
                typeof(Length.Yard),
                typeof(Length.Mile),
                typeof(Length.NauticalMile),
            });
            MeasurementUnitsRegister.Add(typeof(Mass.IMass), new Type[]
            {
                typeof(Mass.kg),
                typeof(Mass.Gram),
                typeof(Mass.Milligram),
            });
            MeasurementUnitsRegister.Add(typeof(Pressure.IPressure), new Type[] 
            {
                typeof(Pressure.Pascal),
                typeof(Pressure.KilogramPerMeterSecondSquared),
                typeof(Pressure.NewtonsPerSquareMetre),
                typeof(Pressure.PoundsPerSquareInch),
                typeof(Pressure.Bar),
                typeof(Pressure.Megapascal),
            });
            MeasurementUnitsRegister.Add(typeof(Speed.IAngularSpeed), new Type[]
            {
                typeof(Speed.deg_s),
                typeof(Speed.rad_s),
                typeof(Speed.rot_s),
                typeof(Speed.deg_min),
                typeof(Speed.rad_min),
                typeof(Speed.rot_min),
            });
            MeasurementUnitsRegister.Add(typeof(Speed.ILinearSpeed), new Type[]
            {
                typeof(Speed.MillimetrePerSecond),
                typeof(Speed.CentimetrePerSecond),
                typeof(Speed.m_s),
                typeof(Speed.inch_s),
                typeof(Speed.FeetPerSecond),
                typeof(Speed.mm_min),
                typeof(Speed.KilometresPerHour),
                typeof(Speed.MilesPerHour),
            });
            MeasurementUnitsRegister.Add(typeof(Temperature.ITemperature), new Type[]
            {
                typeof(Temperature.Kelvin),
                typeof(Temperature.Celsius),
                typeof(Temperature.Fahrenheit),
            });
            MeasurementUnitsRegister.Add(typeof(Time.ITime), new Type[]
            {
                typeof(Time.Nanoseconds),
                typeof(Time.Microseconds),
                typeof(Time.ms),
                typeof(Time.s),
                typeof(Time.Minutes),
                typeof(Time.Hours),
                typeof(Time.Days),
            });
            MeasurementUnitsRegister.Add(typeof(Torque.ITorque), new Type[]
            {
                typeof(Torque.NewtonMeter),
            });
            MeasurementUnitsRegister.Add(typeof(Volume.IVolume), new Type[]
            {
                typeof(Volume.MicroLitre),
                typeof(Volume.MilliLitre),
                typeof(Volume.CentiLitre),
                typeof(Volume.Deciliter),
                typeof(Volume.Liter),
                typeof(Volume.CubicMillimeter),
                typeof(Volume.CubicCentimetre),
                typeof(Volume.CubicDecimetre),
                typeof(Volume.CubicMeter),
            });
        }

        /// <summary>
        /// Starts from the zeroed default of the struct and asks ReassignClone for a copy carrying
        /// value. The double is taken as already being in TUnit's own unit, with no conversion. The
        /// cast throws InvalidCastException if ReassignClone returns anything other than a TUnit.
        /// </summary>
        public static TUnit FromDouble<TUnit>(double value)
            where TUnit : struct, IUnitizedValue
        {
            var unit = default(TUnit);
            return (TUnit)unit.ReassignClone(value);
        }

        //
        //  Parsing
        //
        public static bool TryParseUnitizedValue(this string input,
                                                 bool parseExpression,
                                                 out bool isUnitless,
                                                 out IUnitizedValue parsed)
        {
            // Both out values are set before any early return. Every false result therefore comes
            // with parsed null and isUnitless false.
            isUnitless = false;
            parsed = null;

            // Only the space character is removed, not tabs or other whitespace, so "12.5 mm"
            // becomes "12.5mm". Null or empty input returns false at once.
            if (!string.IsNullOrEmpty(input))
                input = input.Replace(" ", "");
            else
                return false;

            double unitless;
            // A string that is only a number, such as "42" or "1e3", becomes a unitless
            // Absolute.abs. NumberStyles.Any with the invariant culture reads ',' as a thousands
            // separator, so "1,000" parses as 1000 and "1,5" as 15. Parentheses mark a negative
            // number, so "(5)" parses as -5.
            if (double.TryParse(input,
                                NumberStyles.Any,
                                CultureInfo.InvariantCulture,
                                out unitless))
            {
                isUnitless = true;
                parsed = (Absolute.abs)unitless;
                return true;
            }

            // The non-generic overload keeps the unit that was parsed, so "5cm" stays in
            // centimetres. It returns null for an unknown suffix, which lets the expression
            // fallback run.
            parsed = MeasurementFromString(input);
            // Expression parsing is tried only when the caller asks for it and the unit parse has
            // failed. The null-conditional call keeps parsed null when SafelyParse returns null.
            if (parsed == null && parseExpression)
            {
                var expression = ExpressionContainer.SafelyParse(input,
                                                                 out var _,
                                                                 false);
                parsed = expression?.Evaluate();
            }

            // isUnitless is true only on the bare-number path. A unit result or an expression
            // result leaves it false, whatever type the expression evaluates to.
            return parsed != null;
        }

        //
        //  Explizit methods
        //
        public static T ToMeasurement<T>(this string input)
            where T : IUnitizedValue
            => (T)MeasurementFromString(input);
        /// <summary>
        /// Builds the mapped unit type directly with the parsed number, in that unit and without
        /// conversion: "12.5mm" gives value 12.5, suffix "mm" and an instance of Length.mm. It
        /// returns null for null or empty input, for input with no leading number, and for an
        /// unknown suffix. Unlike the generic overload, it also returns null for a bare number with
        /// no suffix, so "5" gives null here.
        /// </summary>
        public static IUnitizedValue MeasurementFromString(string input)
        {
            double value;
            string suffix;
            if (DecomposeUnitString(input, out value, out suffix) 
             && !string.IsNullOrEmpty(suffix)
             && UnitSuffixMap.TryGetValue(suffix, out Type measureType))
            {
                IUnitizedValue measurement;
                try
                {
                    // Relies on the mapped type having a constructor that accepts one double.
                    measurement = (IUnitizedValue)Activator.CreateInstance(measureType, value);
                }
                catch
                {
                    // The default of the interface type IUnitizedValue is null. A failed
                    // construction therefore looks exactly like an unknown suffix to the caller.
                    measurement = default;
                }
                return measurement;
            }
            return null;
        }
        /// <summary>
        /// Closes the cached generic method over returnType at run time. MakeGenericMethod throws
        /// ArgumentException if returnType is not a struct implementing IUnitizedValue. Exceptions
        /// thrown inside the invoked method reach the caller wrapped in TargetInvocationException.
        /// A failed parse returns a boxed default(TType), not null.
        /// </summary>
        public static IUnitizedValue MeasurementFromString(string input, Type returnType)
        {
            return (IUnitizedValue)_genericMethod.MakeGenericMethod(returnType)
                                                 .Invoke(null, new object[] { input });
        }
        /// <summary>
        /// Always returns a value, because TType is a struct. Every failure gives the zeroed
        /// default(TType), so a caller cannot tell a failed parse from a parsed zero. With a
        /// suffix, the result is converted into TType's unit. Without one, the number is taken as
        /// already being in TType's unit, so "5" with TType Length.mm gives 5 in that unit.
        /// </summary>
        public static TType MeasurementFromString<TType>(string input)
            where TType : struct, IUnitizedValue
        {
            double value;
            string suffix;
            // Fails for null or empty input and for input that does not start with a parseable
            // number, such as "mm".
            if (!DecomposeUnitString(input, out value, out suffix))
                return default(TType);
            if (!string.IsNullOrEmpty(suffix))
            {
                if (UnitSuffixMap.TryGetValue(suffix, out Type measureType))
                {
                    // Accepts the mapped unit when it is of TType's quantity or is assignable to
                    // TType. Any other unit gives default(TType) rather than a value of another
                    // quantity.
                    if (default(TType).CategoryType.GetTypeInfo().IsAssignableFrom(measureType.GetTypeInfo())
                     || typeof(TType).GetTypeInfo().IsAssignableFrom(measureType.GetTypeInfo()))
                    {
                        TType measurement = default;
                        try
                        {
                            // Assumes every mapped unit type has a public constructor taking a
                            // single double. The value is converted to TType's unit through the
                            // system unit. If construction throws, the caller gets default(TType)
                            // instead of the exception.
                            var parsed = (IUnitizedValue)Activator.CreateInstance(measureType, value);
                            // Worked path for "1cm" read as Length.mm: a Length.Centimetre holding
                            // 1 is built and its InSystemUnits value is taken.
                            // ConvertFromSystemUnitFromInstance on default(TType) turns that value
                            // into millimetres, and FromDouble wraps the result. The parsed unit
                            // is therefore not kept; only the magnitude in TType's unit is.
                            measurement = FromDouble<TType>(default(TType).ConvertFromSystemUnitFromInstance(parsed.InSystemUnits()));
                        }
                        catch
                        {
                            var empty = default(TType);
                            measurement = empty;
                        }
                        return measurement;
                    }
                    // Reached when the suffix is known but names a different quantity, such as
                    // "5s" requested as a length.
                    return default(TType);
                }
                // Reached when the suffix has no entry in UnitSuffixMap.
                return default(TType);
            }
            // No suffix was present, so the bare number is wrapped directly as TType without
            // conversion.
            return FromDouble<TType>(value);
        }

        /// <summary>
        /// Splits input into a leading number and the rest. It counts the run of leading
        /// NumberChars, parses that run trimmed, and returns the trimmed remainder as the suffix.
        /// For "12.5 mm", the run "12.5 " has length 5, parses as 12.5, and leaves the suffix "mm".
        /// It returns false for null or empty input and when the leading run does not parse, for
        /// example "1e" or a string that starts with a letter.
        /// </summary>
        private static bool DecomposeUnitString(string input,
                                                out double value,
                                                out string suffix)
        {
            if (String.IsNullOrEmpty(input))
            {
                suffix = null;
                value = 0.0;
                return false;
            }
            // Both outs are reset here, so a failed parse after this point leaves value 0.0 and an
            // empty suffix rather than null.
            value = 0.0;
            suffix = "";
            try
            {
                // TakeWhile stops at the first character outside NumberChars. A digit or separator
                // appearing later in the suffix, as in "m3", is not counted.
                var valueLength = input.ToCharArray()
                                       .TakeWhile(c => NumberChars.Contains(c))
                                       .Count();
                if(double.TryParse(input.Substring(0, valueLength).Trim(),
                                   NumberStyles.Any,
                                   CultureInfo.InvariantCulture,
                                   out value))
                {
                    // The suffix can be empty, as for "42". Callers read an empty suffix as "no
                    // unit".
                    suffix = input.Substring(valueLength).Trim();
                    return true;
                }
            }
            catch (Exception)
            { }
            // Reached when the numeric run does not parse or any exception is caught. In both
            // cases value is 0.0.
            return false;
        }

        //
        //  Helpers
        //
        public static Type[] GetMeasurementUnits(this Type measurementType)
        {
            // Walks from the given type toward its quantity interface by repeatedly prefixing "I"
            // to the type name. Given Length.Length, the walk looks for a type named ILength. If
            // it finds one and it is an interface, the loop stops and that interface becomes the
            // register key. The loop also stops when no type with the guessed name exists. A null
            // measurementType reaches TryGetValue as a null key, which throws
            // ArgumentNullException.
            var type = measurementType;
            while (type != null)
            {
                if (type.IsInterface)
                    break;

                // Searches every type in the assembly that declares Helpers and matches on Name
                // only. The namespace is ignored, and the first type found with that name wins.
                var genAsm = Assembly.GetAssembly(typeof(Helpers));
                var guessedInterfaceName = "I" + type.Name;
                var guessedType = genAsm.GetTypes().FirstOrDefault(t => t.Name.Equals(guessedInterfaceName));
                if (guessedType == null)
                    break;

                type = guessedType;
            }
            Type[] measurements;
            // Returns null when the type reached has no entry in MeasurementUnitsRegister.
            // Otherwise it returns the registered array itself, so changes a caller makes to its
            // elements also change the register.
            MeasurementUnitsRegister.TryGetValue(type, out measurements);
            return measurements;
        }

    }
}
