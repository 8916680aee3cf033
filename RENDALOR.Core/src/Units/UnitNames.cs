// The unit structs carry their short names (m, s, kg, …), the names other parts and the suffix
// map use. These long names, under which most files of this assembly know them, stay valid here.
global using Metre = RENDALOR.Units.Length.m;
global using Seconds = RENDALOR.Units.Time.s;
global using AbsoluteValue = RENDALOR.Units.Absolute.abs;
global using RadiansPerSecond = RENDALOR.Units.Speed.rad_s;
global using MeterPerSecond = RENDALOR.Units.Speed.m_s;
global using RadianPerSecondSquared = RENDALOR.Units.Acceleration.rad_s2;
global using Kilogram = RENDALOR.Units.Mass.kg;
global using MeterPerSecondSquared = RENDALOR.Units.Acceleration.m_s2;
global using Milliseconds = RENDALOR.Units.Time.ms;
global using DegreesPerSecond = RENDALOR.Units.Speed.deg_s;
global using Millimetre = RENDALOR.Units.Length.mm;
global using Newton = RENDALOR.Units.Force.N;
global using Joule = RENDALOR.Units.Energy.J;
global using OhmMeter = RENDALOR.Units.Electrical.ohm_m;
global using Resistance = RENDALOR.Units.Electrical.ohm;
global using Watts = RENDALOR.Units.Electrical.W;
global using ElectricFieldStrength = RENDALOR.Units.Electrical.V_m;
global using Capacitance = RENDALOR.Units.Electrical.F;
global using ElectricChargeValue = RENDALOR.Units.Electrical.C;
global using Ampere = RENDALOR.Units.Electrical.A;
global using DegreePerSecondSquared = RENDALOR.Units.Acceleration.deg_s2;
