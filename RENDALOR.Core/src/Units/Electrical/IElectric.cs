namespace RENDALOR.Units.Electrical
{
    /// <summary>
    /// A unit of capacitance; the system unit is the farad.
    /// </summary>
    public interface IElectricCapacitance : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of electric charge; the system unit is the coulomb.
    /// </summary>
    public interface IElectricCharge : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of electric current; the system unit is the ampere.
    /// </summary>
    public interface IElectricCurrent : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of electric field strength; the system unit is V/m.
    /// </summary>
    public interface IElectricField : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of inductance; the system unit is the henry.
    /// </summary>
    public interface IElectricInductance : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of electric power; the system unit is the watt.
    /// </summary>
    public interface IElectricPower : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of electric resistance; the system unit is the ohm.
    /// </summary>
    public interface IElectricResistance : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of electric resistivity; the system unit is Ω·m.
    /// </summary>
    public interface IElectricResistivity : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of electric tension (voltage); the system unit is the volt.
    /// </summary>
    public interface IElectricTension : IUnitizedValue
    {
    }
}
