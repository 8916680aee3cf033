/*
 * Keeps one settings object per settings type in a registry keyed by `Type`, filled with default
 * joint, speed, acceleration, blend, motion, force-control, sampling and simulation settings when
 * constructed. `SetDefault` writes into the registry, and `TryGetDefault` reads from it, handing
 * back a clone when one can be made. The static `Get` and `TryGet` resolve the active instance
 * through `Current`, which checks the session before the client. `MaximumThreadCount` keeps
 * `ParallelOptions.MaxDegreeOfParallelism` in step, and the copy constructor copies the options
 * and measurements while sharing the registered setting instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using RENDALOR.Helpers;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Physics;
using RENDALOR.Procedures.Actions;
using RENDALOR.Simulation;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Force;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using RENDALOR.Units.Torque;
using Newtonsoft.Json;

namespace RENDALOR.Runtime;

[DataContract]
public class DefaultSettings : SettingsBase, IEquatable<DefaultSettings>
{
    private MeasurementSettings _measurementSettings;
    private int? _maximumThreadCount;

    /// <summary>
    /// Has no setter and is initialised to true, so every instance reports itself valid.
    /// </summary>
    public override bool IsValid { get; } = true;

    /// <summary>
    /// Starts at the processor count, which matches the value the `MaximumThreadCount` setter uses
    /// for null.
    /// </summary>
    private ParallelOptions _parallelOptions = new() { MaxDegreeOfParallelism = Environment.ProcessorCount };

    /// <summary>
    /// Holds one entry per type, so registering a type a second time replaces its value rather than
    /// adding a second one.
    /// </summary>
    private readonly Dictionary<Type, SettingsBase> _register = new();
    /// <summary>
    /// Records each type in the order it was first registered; replacing a type's value does not
    /// add it again.
    /// </summary>
    private readonly List<Type> _registeredTypes = new();

    [JsonConstructor]
    public DefaultSettings()
    {
        _measurementSettings = new MeasurementSettings();

        // Each range gives a value, a minimum and a maximum; the angular speed limits of -180 and
        // 180 deg/s are converted to radians per second, about ±3.14 rad/s.
        this.SetDefault<JointSettings>(
            new JointSettings(
                new AngularSpeed((RadiansPerSecond)0d, (RadiansPerSecond)(DegreesPerSecond)(-180d), (RadiansPerSecond)(DegreesPerSecond)180d),
                new LinearSpeed((MeterPerSecond)0d, (MeterPerSecond)(-1d), (MeterPerSecond)1d),
                new AngularAcceleration((RadianPerSecondSquared)0d, (RadianPerSecondSquared)(-20d), (RadianPerSecondSquared)20d),
                new LinearAcceleration((MeterPerSecondSquared)0d, (MeterPerSecondSquared)(-10d), (MeterPerSecondSquared)10d)
            )
            { Identity = { Alias = "Default Joint Settings" } }
        );

        // These four objects are registered on their own and are also passed into the
        // `MotionSettings` below, so both registrations point at the same instances.
        var speedSettings = new SpeedSettings((LinearSpeed)(MeterPerSecond)0.25, (AngularSpeed)(RadiansPerSecond)10d)
        { Identity = { Alias = "Default Speed Settings" } };
        var accelerationSettings = new AccelerationSettings((LinearAcceleration)(MeterPerSecondSquared)10d, (AngularAcceleration)(RadianPerSecondSquared)50d)
        { Identity = { Alias = "Default Accelerations Settings" } };
        var blendSettings = new BlendSettings((Length)(Millimetre)1d, (Angle)(deg)0.1, (Length)(Millimetre)1d)
        { Identity = { Alias = "Default Blend Settings" } };
        var blendTolerances = new BlendTolerances((Length)(Millimetre)0.01, (Angle)(deg)0.001)
        { Identity = { Alias = "Default Blend Tolerances" } };

        SetDefault(typeof(SpeedSettings), speedSettings);
        SetDefault(typeof(AccelerationSettings), accelerationSettings);
        SetDefault(typeof(BlendSettings), blendSettings);
        SetDefault(typeof(BlendTolerances), blendTolerances);

        SetDefault(typeof(MotionSettings),
            new MotionSettings(
                MotionSpace.Cartesian,
                speedSettings,
                accelerationSettings,
                blendSettings
            ) { Identity = { Alias = "Default Motion Settings" } }
        );

        // Registers a target of 10 N on the third force component only, inside a frame offset 10
        // mm on each axis and rotated 5° about Z, then Y, then X, intrinsically; unlike the other
        // defaults it gets no alias.
        SetDefault(typeof(ForceControlSettings), new ForceControlSettings(
            ForceReference.EndEffector,
            new ForceTorqueScrew(
                (Newton)0d,
                (Newton)0d,
                (Newton)10d,
                (NewtonMeter)0d,
                (NewtonMeter)0d,
                (NewtonMeter)0d
            ),
            new EulerFrame(
                new Vector3D(
                    (Metre)(Millimetre)10d,
                    (Metre)(Millimetre)10d,
                    (Metre)(Millimetre)10d
                ),
                new EulerRotation(
                    (rad)(deg)5.0,
                    (rad)(deg)5.0,
                    (rad)(deg)5.0,
                    Axis.Z,
                    Axis.Y,
                    Axis.X,
                    RotationConvention.Intrinsic
                )
            )
        ));

        SetDefault(typeof(SamplingSettings), new SamplingSettings(SolvingFidelity.Medium)
        { Identity = { Alias = "Default Sampling Settings" } });

        // Passes a 0.03 s value to `SimulationSettings`.
        SetDefault(typeof(SimulationSettings), new SimulationSettings((Seconds)0.03) { Identity = { Alias = "Default Simulation Settings" } });
    }

    /// <summary>
    /// Copy constructor. The ParallelOptions values are copied into a new object, and the registered
    /// settings are added as the same instances, so the copy and the original share them. Only
    /// Measurements is cloned.
    /// </summary>
    protected DefaultSettings(DefaultSettings clonee)
        : base(clonee, false)
    {
        _parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = clonee.ParallelOptions.MaxDegreeOfParallelism,
            TaskScheduler = clonee.ParallelOptions.TaskScheduler,
            CancellationToken = clonee.ParallelOptions.CancellationToken
        };
        // Runs after `_parallelOptions` has been replaced, so a non-null count from the clonee is
        // written into the new options object. A null count leaves the copied degree of
        // parallelism as it is, because the field already starts at null and the setter returns
        // early.
        MaximumThreadCount = clonee.MaximumThreadCount;
        _measurementSettings = (MeasurementSettings)clonee.Measurements.Clone();

        foreach(var registeredDefault in clonee.Register)
        {
            this.SetDefault(registeredDefault.Key, registeredDefault.Value);
        }
    }

    /// <summary>
    /// Prefers the session's defaults and falls back to the client's; the result is null when
    /// neither is available.
    /// </summary>
    public static DefaultSettings? Current 
        => Session.Current?.Settings?.Default ?? Client.Instance?.Settings?.Default;

    [DataMember]
    public MeasurementSettings Measurements
    {
        get => _measurementSettings;
        set
        {
            if(Equals(_measurementSettings, value))
                return;
            _measurementSettings = value;
            OnPropertyChanged(nameof(Measurements));
        }
    }

    [DataMember]
    public int? MaximumThreadCount
    {
        get => _maximumThreadCount;
        set
        {
            if(_maximumThreadCount == value) 
                return;
            _maximumThreadCount = value;
            OnPropertyChanged(nameof(MaximumThreadCount));
            // Writes into the current options object rather than replacing it, so anyone already
            // holding `ParallelOptions` sees the new limit.
            ParallelOptions.MaxDegreeOfParallelism = _maximumThreadCount ?? 
                Environment.ProcessorCount;
        }
    }

    [Browsable(false)]
    public ParallelOptions ParallelOptions
    {
        get => _parallelOptions;
        set
        {
            if(Equals(_parallelOptions, value))
                return;
            _parallelOptions = value;
            OnPropertyChanged(nameof(ParallelOptions));
        }
    }

    /// <summary>
    /// The backing dictionary is readonly, so the setter merges incoming entries through
    /// `SetDefault`. Types already registered keep their place, those present in the incoming
    /// dictionary get the incoming value, and the rest are left untouched.
    /// </summary>
    [DataMember]
    protected Dictionary<Type, SettingsBase> Register
    {
        get => _register;
        private set
        {
            if (Equals(_register, value))
                return;

            // A null value only raises the change notification and leaves the registry as it was.
            if(value is not null)
                foreach (var registeredValue in value)
                {
                    SetDefault(registeredValue.Key, registeredValue.Value);
                }
            OnPropertyChanged(nameof(Register));
        }
    }

    [Browsable(false)]
    public IReadOnlyList<Type> RegisteredTypes => _registeredTypes;

    public override SettingsBase Clone()
    {
        return new DefaultSettings(this);
    }

    /// <summary>
    /// Returns null when there is no `Current` instance, and otherwise the same result as
    /// `GetDefault` on it.
    /// </summary>
    public static T? Get<T>(bool getClone = true)
        where T : SettingsBase
    {
        var settings = Current;
        if(settings is null)
            return null;

        return settings.GetDefault<T>(getClone);
    }

    public static bool TryGet<T>(out T? @default, bool getClone = true)
        where T : SettingsBase
    {
        var currentDefault = Current;

        if(currentDefault is not null)
            return currentDefault.TryGetDefault<T>(out @default, getClone);

        @default = default;
        return false;
    }

    /// <summary>
    /// Discards the success flag, so the caller gets null both when nothing is registered and when
    /// the type's default is null.
    /// </summary>
    public virtual T? GetDefault<T>(bool getClone = true)
        where T : SettingsBase
    {
        TryGetDefault<T>(out var result, getClone);
        return result;
    }

    public virtual bool TryGetDefault<T>(out T? @default, bool getClone = true)
        where T : SettingsBase
    {
        var type = typeof(T);

        ICloneable<T>? cloneableT = null;
        ICloneable? cloneable = null;

        // Searches the registry for an entry matching the requested type.
        var fetched = Register.LookForType(type, true, true);

        if(fetched is null)
        {
            @default = default;
            return false;
        }

        // With `getClone` true, a strongly typed `ICloneable<T>` is tried first and the untyped
        // `ICloneable` second. Settings that implement neither interface are returned without
        // copying, as is any entry when cloning is off.
        switch (getClone)
        {
            case true when fetched is ICloneable<T> cloneableTypedSettings:
                cloneableT = cloneableTypedSettings;
                @default = cloneableT.Clone();
                return true;
            case true when fetched is ICloneable cloneableSettings:
                cloneable = cloneableSettings;
                @default = (T?)cloneable.Clone();
                return true;
            // The caller then holds the registered instance itself, so changes made to it are seen
            // by every later lookup.
            default:
                @default = (T?)fetched;
                return true;
        }
    }
    
    /// <summary>
    /// With `override` false, a type that is already registered keeps its current value, and the
    /// call changes nothing.
    /// </summary>
    public virtual void SetDefault(Type type, SettingsBase value, bool @override = true)
    {
        var contained = Register.TryGetValue(type, out var current);

        // Adding to the type list only on the first registration keeps `RegisteredTypes` free of
        // duplicates.
        if (!contained)
            _registeredTypes.Add(type);
        else if (!@override)
            return;

        // Raises no change notification, unlike the property setters.
        Register[type] = value;
    }

    public virtual void SetDefault<T>(SettingsBase value, bool @override = true) 
        where T : SettingsBase
    {
        SetDefault(typeof(T), value, @override);
    }
    
    public override bool Equals(object? obj) => Equals(obj as DefaultSettings);

    public virtual bool Equals(DefaultSettings? other)
    {
        if (other is null)
            return false;
            
        if(ReferenceEquals(this, other))
            return true;
            
        return Equals(Register, other.Register) 
               && Identity.Equals(other.Identity)
               && MaximumThreadCount == other.MaximumThreadCount
               && Equals(Measurements, other.Measurements);
    }

    public override int GetHashCode()
    {
        // Lets the multiply-and-XOR steps wrap on integer overflow instead of throwing.
        unchecked {
            var hash = base.GetHashCode();
            hash = (hash * 397) ^ Register?.GetHashCode() ?? 0;
            hash = (hash * 397) ^ Measurements?.GetHashCode() ?? 0;
            hash = (hash * 397) ^ MaximumThreadCount?.GetHashCode() ?? 0;
            return hash;
        }
    }
}
