using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using RENDALOR.Diagnosis;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Runtime;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Planning.Settings
{
    /// <summary>
    /// The settings of the solving of procedures: target and sequence solving, sampling
    /// resolutions, the diagnoses run during solving, and the cancellation of the solving.
    /// </summary>
    [DataContract]
    public class SolvingSettings : SettingsBase, IEquatable<SolvingSettings>
    {
        private TargetSolvingSettings _targetSolvingSettings;
        private SequenceSolvingSettings _sequenceSolvingSettings;
        private bool _skipTrajectorySolving;
        private SamplingSettings _kinematicInversionResolution;
        private SamplingSettings _trajectoryInterpolationResolution;
        private List<IDiagnosis> _diagnoses;

        /// <summary>
        /// Creates solving settings; missing target and sequence solving settings and the
        /// kinematic inversion resolution fall back to their defaults. Without a trajectory
        /// interpolation resolution the trajectory is not interpolated.
        /// </summary>
        [JsonConstructor]
        public SolvingSettings(TargetSolvingSettings targetSolvingSettings = null,
                               SequenceSolvingSettings sequenceSolvingSettings = null,
                               bool skipTrajectorySolving = false,
                               SamplingSettings kinematicInversionResolution = null,
                               SamplingSettings trajectoryInterpolationResolution = null)
        {
            _targetSolvingSettings = targetSolvingSettings ?? new TargetSolvingSettings();
            _sequenceSolvingSettings = sequenceSolvingSettings ?? new SequenceSolvingSettings();
            _skipTrajectorySolving = skipTrajectorySolving;
            _kinematicInversionResolution = kinematicInversionResolution ?? DefaultSettings.Get<SamplingSettings>() ?? new SamplingSettings(SolvingFidelity.Medium);
            _trajectoryInterpolationResolution = trajectoryInterpolationResolution;
        }

        /// <summary>
        /// Cancels the solving that uses these settings.
        /// </summary>
        public CancellationTokenSource CancellationToken { get; private set; } = new CancellationTokenSource();

        /// <summary>
        /// Replaces the cancellation token source by a new one.
        /// </summary>
        /// <param name="disposePrevious">Whether the previous source is disposed.</param>
        public void ResetCancellationToken(bool disposePrevious)
        {
            var previous = CancellationToken;
            CancellationToken = new CancellationTokenSource();

            if (disposePrevious)
                previous?.Dispose();
        }

        /// <summary>
        /// Creates the solver of the given procedures for these settings.
        /// </summary>
        /// <param name="priorInstance">The solver used before, if any; it is disposed.</param>
        /// <param name="procedures">The procedures to solve.</param>
        public virtual ProcedureSolverBase CreateSolver(ProcedureSolverBase priorInstance = null, params Procedure[] procedures)
        {
            (priorInstance as IDisposable)?.Dispose();

            return new OfflineSolver(priorInstance as OfflineSolver, procedures, this);
        }

        [DataMember]
        public TargetSolvingSettings TargetSolvingSettings
        {
            get => _targetSolvingSettings;
            set
            {
                if (Equals(_targetSolvingSettings, value)) return;

                _targetSolvingSettings = value;
                OnPropertyChanged(nameof(TargetSolvingSettings));
            }
        }

        [DataMember]
        public SequenceSolvingSettings SequenceSolvingSettings
        {
            get => _sequenceSolvingSettings;
            set
            {
                if (Equals(_sequenceSolvingSettings, value)) return;

                _sequenceSolvingSettings = value;
                OnPropertyChanged(nameof(SequenceSolvingSettings));
            }
        }

        /// <summary>
        /// Whether solving stops after the targets are solved.
        /// </summary>
        [DataMember]
        public bool SkipTrajectorySolving
        {
            get => _skipTrajectorySolving;
            set
            {
                if (_skipTrajectorySolving == value) return;

                _skipTrajectorySolving = value;
                OnPropertyChanged(nameof(SkipTrajectorySolving));
            }
        }

        /// <summary>
        /// The resolution paths are sampled at for inverse kinematics.
        /// </summary>
        [DataMember]
        public SamplingSettings KinematicInversionResolution
        {
            get => _kinematicInversionResolution;
            set
            {
                if (Equals(_kinematicInversionResolution, value)) return;

                _kinematicInversionResolution = value;
                OnPropertyChanged(nameof(KinematicInversionResolution));
            }
        }

        /// <summary>
        /// The resolution trajectories are interpolated at; null samples the trajectory only.
        /// </summary>
        [DataMember]
        public SamplingSettings TrajectoryInterpolationResolution
        {
            get => _trajectoryInterpolationResolution;
            set
            {
                if (Equals(_trajectoryInterpolationResolution, value)) return;

                _trajectoryInterpolationResolution = value;
                OnPropertyChanged(nameof(TrajectoryInterpolationResolution));
            }
        }

        /// <summary>
        /// The diagnoses run on solved procedures.
        /// </summary>
        public List<IDiagnosis> Diagnoses
        {
            get => _diagnoses;
            set
            {
                if (Equals(_diagnoses, value)) return;

                _diagnoses = value;
                OnPropertyChanged(nameof(Diagnoses));
            }
        }

        /// <inheritdoc />
        public override SettingsBase Clone()
        {
            return new SolvingSettings(
                (TargetSolvingSettings)TargetSolvingSettings?.Clone(),
                (SequenceSolvingSettings)SequenceSolvingSettings?.Clone(),
                SkipTrajectorySolving,
                (SamplingSettings)KinematicInversionResolution?.Clone(),
                (SamplingSettings)TrajectoryInterpolationResolution?.Clone())
            {
                Diagnoses = Diagnoses == null ? null : new List<IDiagnosis>(Diagnoses)
            };
        }

        public bool Equals(SolvingSettings other)
        {
            if (other is null) return false;

            if (ReferenceEquals(this, other)) return true;

            return GetType() == other.GetType() &&
                   Equals(TargetSolvingSettings, other.TargetSolvingSettings) &&
                   Equals(SequenceSolvingSettings, other.SequenceSolvingSettings) &&
                   SkipTrajectorySolving == other.SkipTrajectorySolving &&
                   Equals(KinematicInversionResolution, other.KinematicInversionResolution) &&
                   Equals(TrajectoryInterpolationResolution, other.TrajectoryInterpolationResolution) &&
                   Equals(Diagnoses, other.Diagnoses);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SolvingSettings);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = TargetSolvingSettings != null ? TargetSolvingSettings.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (SequenceSolvingSettings != null ? SequenceSolvingSettings.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ SkipTrajectorySolving.GetHashCode();
                hashCode = (hashCode * 397) ^ (KinematicInversionResolution != null ? KinematicInversionResolution.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (TrajectoryInterpolationResolution != null ? TrajectoryInterpolationResolution.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(SolvingSettings left, SolvingSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(SolvingSettings left, SolvingSettings right)
        {
            return !Equals(left, right);
        }
    }
}
