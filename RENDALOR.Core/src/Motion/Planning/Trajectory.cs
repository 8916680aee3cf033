/*
 * Turns a solved motion plan into data a caller can inspect. Static entry points take a Solution
 * and reach its procedures through ControlGroup.Executor. Most of them return nothing when
 * IsComplete is false. Three of them build a Trajectory instance: one of its three constructors
 * walks or interpolates samples, adding one entry per sample to each of seventeen parallel lists,
 * and GetProperties hands those lists back through out parameters. Other methods look up single
 * samples, filter actions by alert type, read an action's solved state, fit a cubic spline through
 * scalar positions, or build C# initializer text from the solved geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Geometry;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Simulation;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using MathNet.Numerics;
using Action = RENDALOR.Procedures.Actions.Action;

namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Keeps seventeen lists that run in parallel: each constructor step appends exactly one entry
    /// to every list, so index k in any list describes the same sample as index k in all the
    /// others.
    /// </summary>
    public class Trajectory
    {        
        #region public methods

        /// <summary>
        /// Procedure overload: procedureNumber is zero-based and is passed to ElementAt, so an
        /// index outside the collection throws ArgumentOutOfRangeException. traj is passed
        /// unchanged to the sample collection the constructor builds.
        /// </summary>
        public static void GetProperties(Solution solution, [Default(0)] int procedureNumber, [Default(true)] bool traj, 
            out List<double[]> jointPosition, out List<double[]> solvedJointSpeed, out List<double[]> solvedJointAcceleration,
            out List<double> positionDisplacement, out List<double> solvedCartesianPositionSpeed, out List<double> solvedCartesianPositionAcceleration,
            out List<double> orientationDisplacement, out List<double> solvedCartesianOrientationSpeed, out List<double> solvedCartesianOrientationAcceleration, 
            out List<double> times, out List<double[]> admissibleJointSpeed, out List<double[]> admissibleJointAcceleration, 
            out List<double> admissibleCartesianPositionSpeed, out List<double> admissibleCartesianPositionAcceleration, 
            out List<double> admissibleCartesianOrientationSpeed, out List<double> admissibleCartesianOrientationAcceleration, out List<MatrixFrame> frames)
        {
            // Stays null for an incomplete solution, so every null-conditional read below yields
            // null and all seventeen out parameters come back null rather than empty.
            Trajectory trajectory = null;

            if (solution.IsComplete)
            {
                trajectory = new Trajectory(solution.ControlGroup.Executor.Procedures.ElementAt(procedureNumber), traj);
            }

            // Each out parameter receives the trajectory's own list instance, so the caller and
            // the discarded Trajectory object refer to the same lists.
            jointPosition = trajectory?.JointPositions;
            solvedJointSpeed = trajectory?.SolvedJointVelocities;
            solvedJointAcceleration = trajectory?.SolvedJointAccelerations;
            positionDisplacement = trajectory?.PositionDisplacement;
            solvedCartesianPositionSpeed = trajectory?.SolvedPositionSpeed;
            solvedCartesianPositionAcceleration = trajectory?.SolvedPositionAcceleration;
            orientationDisplacement = trajectory?.OrientationDisplacement;
            solvedCartesianOrientationSpeed = trajectory?.SolvedOrientationVelocity;
            solvedCartesianOrientationAcceleration = trajectory?.SolvedOrientationAcceleration;
            times = trajectory?.Time;
            admissibleJointSpeed = trajectory?.AdmissibleJointVelocities;
            admissibleJointAcceleration = trajectory?.AdmissibleJointAccelerations;
            admissibleCartesianPositionSpeed = trajectory?.AdmissiblePositionSpeed;
            admissibleCartesianPositionAcceleration = trajectory?.AdmissiblePositionAcceleration;
            admissibleCartesianOrientationSpeed = trajectory?.AdmissibleOrientationVelocity;
            admissibleCartesianOrientationAcceleration = trajectory?.AdmissibleOrientationAcceleration;
            frames = trajectory?.Frames;
        }

        /// <summary>
        /// Samples one motion of one sequence at a fixed step, starting at time zero. Example with
        /// Duration 0.01 and timeStep 0.003: the sample times are 0, 0.003, 0.006 and 0.009, and
        /// the loop stops at 0.012, giving four samples.
        /// </summary>
        public static void SampleTrajectory(Solution solution, [Default(0)] int procedureNumber, [Default(0)] int sequenceIndex,
            [Default(0)] int motionIndex, [Default(0.003d)] Units.Time.Time timeStep, out List<Sample> samples)
        {
            // The list is created before the completeness check, so an incomplete solution gives
            // an empty list, whereas the sequence overload below gives null.
            samples = new List<Sample>();

            if (!solution.IsComplete)
            {
                return;
            }

            Procedure procedure = solution.ControlGroup.Executor.Procedures.ElementAt(procedureNumber);
            Sequence sequence = procedure.SimulationGraph.Sequences[sequenceIndex];
            
            // Only the upper bound is checked here; a motionIndex past the last motion throws a
            // plain Exception that names the index.
            if (motionIndex > sequence.Motions.Count - 1)
            {
                throw new Exception(string.Format("Motion of index {0} is not present in the sequence.", motionIndex));
            }

            MotionAction motionAction = sequence.Motions[motionIndex];

            // Sample times are local to the motion, measured from its start rather than from the
            // start of the sequence or procedure.
            Units.Time.s sampleTime = (Units.Time.s) 0.0;
            
            // The comparison uses <=, so an accumulated time that lands on Duration still produces
            // a final sample at the end of the motion.
            while (sampleTime <= motionAction.Duration)
            {
                Sample sample = motionAction.Timeline.SampleAt(sampleTime);
                samples.Add(sample);

                // Time is accumulated by repeated addition, so the sample times build up as 0,
                // step, 2·step and so on.
                sampleTime += timeStep;
            }
        }

        /// <summary>
        /// Samples a whole sequence by handing timeStep to Sequence.SampleAtInterval. samples is
        /// null, not empty, when the solution is incomplete.
        /// </summary>
        public static void SampleTrajectory(Solution solution, [Default(0)] int procedureNumber, 
            [Default(0)] int sequenceIndex, [Default(0.003d)] Units.Time.Time timeStep, out List<Sample> samples)
        {
            samples = null;

            if (!solution.IsComplete)
            {
                return;
            }

            Procedure procedure = solution.ControlGroup.Executor.Procedures.ElementAt(procedureNumber);
            samples = procedure.SimulationGraph.Sequences[sequenceIndex].SampleAtInterval(timeStep);
        }

        /// <summary>
        /// Resampling overload: it builds the trajectory with the constructor that interpolates
        /// between consecutive samples of each sequence at a fixed timeStep, instead of returning
        /// the collection's own samples.
        /// </summary>
        public static void GetProperties(Solution solution, [Default(0)] int procedureNumber, 
            [Default(0.003d)] double timeStep, [Default(true)] bool traj,
            out List<double[]> jointPosition, out List<double[]> solvedJointSpeed, out List<double[]> solvedJointAcceleration,
            out List<double> positionDisplacement, out List<double> solvedCartesianPositionSpeed, 
            out List<double> solvedCartesianPositionAcceleration, out List<double> orientationDisplacement, 
            out List<double> solvedCartesianOrientationSpeed, out List<double> solvedCartesianOrientationAcceleration, 
            out List<double> times, out List<double[]> admissibleJointSpeed, out List<double[]> admissibleJointAcceleration,
            out List<double> admissibleCartesianPositionSpeed, out List<double> admissibleCartesianPositionAcceleration,
            out List<double> admissibleCartesianOrientationSpeed, out List<double> admissibleCartesianOrientationAcceleration, 
            out List<MatrixFrame> frames)
        {
            Trajectory trajectory = null;

            if (solution.IsComplete)
            {
                trajectory = new Trajectory(solution.ControlGroup.Executor.Procedures.ElementAt(procedureNumber), timeStep, traj);
            }

            jointPosition = trajectory?.JointPositions;
            solvedJointSpeed = trajectory?.SolvedJointVelocities;
            solvedJointAcceleration = trajectory?.SolvedJointAccelerations;
            positionDisplacement = trajectory?.PositionDisplacement;
            solvedCartesianPositionSpeed = trajectory?.SolvedPositionSpeed;
            solvedCartesianPositionAcceleration = trajectory?.SolvedPositionAcceleration;
            orientationDisplacement = trajectory?.OrientationDisplacement;
            solvedCartesianOrientationSpeed = trajectory?.SolvedOrientationVelocity;
            solvedCartesianOrientationAcceleration = trajectory?.SolvedOrientationAcceleration;
            times = trajectory?.Time;
            admissibleJointSpeed = trajectory?.AdmissibleJointVelocities;
            admissibleJointAcceleration = trajectory?.AdmissibleJointAccelerations;
            admissibleCartesianPositionSpeed = trajectory?.AdmissiblePositionSpeed;
            admissibleCartesianPositionAcceleration = trajectory?.AdmissiblePositionAcceleration;
            admissibleCartesianOrientationSpeed = trajectory?.AdmissibleOrientationVelocity;
            admissibleCartesianOrientationAcceleration = trajectory?.AdmissibleOrientationAcceleration;
            frames = trajectory?.Frames;
        }

        /// <summary>
        /// Returns one stored trajectory sample and its solved frame. motionIndex and sampleIndex
        /// are clamped down to the last valid entry; values below zero are passed through
        /// unchanged.
        /// </summary>
        public static void GetProperties(Solution solution, [Default(0)] int procedureNumber, [Default(0)] int sequenceIndex, 
            [Default(0)] int motionIndex, [Default(0)] int sampleIndex,
            out Sample sample, out MatrixFrame frame)
        {
            // Both outputs stay null when the solution is incomplete.
            sample = null;
            frame = null;

            if (!solution.IsComplete)
            {
                return;
            }

            Sequence sequence;
            
            sequence = solution.ControlGroup.Executor.Procedures.ElementAt(procedureNumber).SimulationGraph.Sequences[sequenceIndex];
            
            // Example: a sequence with 3 motions and motionIndex 7 is read at index 2.
            if (motionIndex > sequence.Motions.Count - 1)
            {
                motionIndex = sequence.Motions.Count - 1;
            }

            MotionAction motionAction = sequence.Motions[motionIndex];
            
            // The same clamping is applied to the TrajectorySamples array, which is measured with
            // Length rather than Count.
            if (sampleIndex > motionAction.Timeline.TrajectorySamples.Length - 1)
            {
                sampleIndex = motionAction.Timeline.TrajectorySamples.Length - 1;
            }

            sample = motionAction.Timeline.TrajectorySamples[sampleIndex];
            // frame is the sample's own SolvedPosition object, so it is the same reference that
            // sample exposes.
            frame = sample.SolvedPosition;
        }

        /// <summary>
        /// Needs no Solution: it interpolates directly between two samples at timeStep. If either
        /// sample is null, no trajectory is built and all outputs are null.
        /// </summary>
        public static void GetProperties([Default(0.003d)] double timeStep, Sample from, Sample to, 
            out List<double[]> jointPosition, out List<double[]> solvedJointSpeed, out List<double[]> solvedJointAcceleration, 
            out List<double> positionDisplacement, out List<double> solvedCartesianPositionSpeed, out List<double> solvedCartesianPositionAcceleration,
            out List<double> orientationDisplacement, out List<double> solvedCartesianOrientationSpeed, out List<double> solvedCartesianOrientationAcceleration, 
            out List<double> times, out List<double[]> admissibleJointSpeed, out List<double[]> admissibleJointAcceleration, 
            out List<double> admissibleCartesianPositionSpeed, out List<double> admissibleCartesianPositionAcceleration, 
            out List<double> admissibleCartesianOrientationSpeed, out List<double> admissibleCartesianOrientationAcceleration, 
            out List<MatrixFrame> frames)
        {
            Trajectory trajectory = null;

            if (from != null && to != null)
            {
                trajectory = new Trajectory(from, to, timeStep);
            }

            jointPosition = trajectory?.JointPositions;
            solvedJointSpeed = trajectory?.SolvedJointVelocities;
            solvedJointAcceleration = trajectory?.SolvedJointAccelerations;
            positionDisplacement = trajectory?.PositionDisplacement;
            solvedCartesianPositionSpeed = trajectory?.SolvedPositionSpeed;
            solvedCartesianPositionAcceleration = trajectory?.SolvedPositionAcceleration;
            orientationDisplacement = trajectory?.OrientationDisplacement;
            solvedCartesianOrientationSpeed = trajectory?.SolvedOrientationVelocity;
            solvedCartesianOrientationAcceleration = trajectory?.SolvedOrientationAcceleration;
            times = trajectory?.Time;
            admissibleJointSpeed = trajectory?.AdmissibleJointVelocities;
            admissibleJointAcceleration = trajectory?.AdmissibleJointAccelerations;
            admissibleCartesianPositionSpeed = trajectory?.AdmissiblePositionSpeed;
            admissibleCartesianPositionAcceleration = trajectory?.AdmissiblePositionAcceleration;
            admissibleCartesianOrientationSpeed = trajectory?.AdmissibleOrientationVelocity;
            admissibleCartesianOrientationAcceleration = trajectory?.AdmissibleOrientationAcceleration;
            frames = trajectory?.Frames;
        }

        /// <summary>
        /// Fits a piecewise cubic through positions with given end speeds and samples it.
        /// positions.Count − 2 interior knots each get an unknown speed, found by solving a
        /// tridiagonal system. Segment i runs from positions[i] to positions[i+1] with duration
        /// durations[i+1], so durations[0] is never read and durations needs at least
        /// positions.Count entries. At least three positions are needed, because with fewer the
        /// diagonal array sizes go negative and array creation throws.
        /// </summary>
        public static void Spline(List<double> positions, List<double> durations, double initialSpeed, double finalSpeed,
            [Default(0.003d)] double timeStep, out List<double> jointPosition, out List<double> solvedJointSpeed, 
            out List<double> solvedJointAcceleration, out List<double> times)
        {
            times = new List<double>();

            // Number of interior knots, which is also the size of the linear system. Example: 3
            // positions give 1 unknown speed and 2 segments.
            int pointsNumber = positions.Count - 2;

            double[] lowerDiagonal = new double[pointsNumber - 1];
            double[] mainDiagonal = new double[pointsNumber];
            double[] higherDiagonal = new double[pointsNumber - 1];

            // Row i stands for interior knot i+1, which lies between a segment of duration
            // durations[i+1] and one of durations[i+2]. The diagonal weighs its own speed by twice
            // the sum of the two durations. The upper entry weighs the next knot's speed by the
            // duration before the knot. The lower entry, durations[i+3], is the following row's
            // weight on this row's speed.
            for (int i = 0; i < pointsNumber; i++)
            {
                if (i < pointsNumber - 1)
                {
                    lowerDiagonal[i] = durations[i + 3];
                }

                mainDiagonal[i] = 2 * (durations[i + 1] + durations[i + 2]);

                if (i < pointsNumber - 1)
                {
                    higherDiagonal[i] = durations[i + 1];
                }
            }

            Numerics.TriDiagonalMatrix triDiagonalMatrix = new Numerics.TriDiagonalMatrix(mainDiagonal, higherDiagonal, lowerDiagonal);

            double[] rightHandSide = new double[pointsNumber];

            for (int i = 0; i < pointsNumber; i++)
            {
                // Speed-continuity right-hand side: 3/(T1·T2)·(T1²·(q[k+1]−q[k]) +
                // T2²·(q[k]−q[k−1])), where T1 and T2 are the durations before and after knot k.
                // Example with positions [0,1,3] and durations [_,1,1]: 3·(1·2 + 1·1) = 9.
                rightHandSide[i] = 3 / (durations[i + 1] * durations[i + 2]) *
                                   (durations[i + 1] * durations[i + 1] * (positions[i + 2] - positions[i + 1]) + 
                                    durations[i + 2] * durations[i + 2] * (positions[i + 1] - positions[i]));

                // The first and last rows have a neighbour whose speed is already known (an end
                // speed), so its term moves to the right-hand side. It is weighted by that row's
                // matching off-diagonal duration.
                if (i == 0)
                {
                    rightHandSide[i] = rightHandSide[i] - initialSpeed * durations[2];
                }

                if (i == pointsNumber - 1)
                {
                    rightHandSide[i] = rightHandSide[i] - finalSpeed * durations[pointsNumber];
                }
            }

            // Solved interior speeds in knot order. For the [0,1,3] example the single equation is
            // 4·v = 9, so v = 2.25.
            double[] speedRes = triDiagonalMatrix.Solve(rightHandSide);

            List<CubicPolynomial> polynomials = new List<CubicPolynomial>();

            double res = 0;

            // Builds one polynomial per segment (pointsNumber + 1 in all). The start speed of the
            // first segment is initialSpeed and the end speed of the last is finalSpeed; every
            // other end uses the solved speed of the shared knot.
            for (int i = 0; i < pointsNumber + 1; i++)
            {
                double result, res0;

                if (i == 0)
                {
                    res0 = initialSpeed;
                }
                else
                {
                    res0 = speedRes[i - 1];
                }

                if (i == pointsNumber)
                {
                    result = finalSpeed;
                }
                else
                {
                    result = speedRes[i];
                }

                double duration = durations[i + 1];

                // Each segment polynomial is built from its duration, its two end positions and
                // the speeds at both ends. The sampling below uses it for position, slope and
                // second derivative.
                polynomials.Add(new CubicPolynomial(duration, positions[i], positions[i + 1], res0, result));
            }

            jointPosition = new List<double>();
            solvedJointSpeed = new List<double>();
            solvedJointAcceleration = new List<double>();

            for (int j = 0; j < polynomials.Count; j++)
            {
                CubicPolynomial p = polynomials[j];
                double duration = durations[j + 1];

                // Each segment gives ceil(duration/timeStep) samples at local times 0, step, …,
                // all strictly below the duration. A segment's end point is therefore never
                // sampled itself. Example: duration 1 and step 0.003 give 334 samples, the last at
                // 0.999.
                int count = (int)Math.Ceiling(duration / timeStep);

                for (int i = 0; i < count; i++)
                {
                    double time = timeStep * i;

                    jointPosition.Add(p.GetPositionAt(time));
                    solvedJointSpeed.Add(p.GetSlopeAt(time));
                    solvedJointAcceleration.Add(p.GetDerivativeSlopeAt(time));

                    // res holds the summed durations of the earlier segments, so times is global.
                    // In the two-segment example the second segment's samples start at 1.0.
                    times.Add(timeStep * i + res);
                }

                res += durations[j + 1];
            }
        }

        /// <summary>
        /// Splits a list of joint arrays into six per-joint series. Every array needs at least six
        /// entries, and entries after the sixth are ignored. A null list returns six empty lists.
        /// </summary>
        public static void Converter([Default(null)] List <double[]> jointPosition, out List<double> j1, out List<double> j2, 
            out List<double> j3, out List<double> j4, out List<double> j5, out List<double> j6)
        {
            j1 = new List<double>();
            j2 = new List<double>(); 
            j3 = new List<double>();
            j4 = new List<double>(); 
            j5 = new List<double>(); 
            j6 = new List<double>();

            if (jointPosition == null)
            {
                return;
            }
            // p only aliases the current array; it carries no state between iterations.
            double[] p = null; 

            foreach (double[] d in jointPosition)
            {
                p = d;
                j1.Add(p[0]);
                j2.Add(p[1]);
                j3.Add(p[2]);
                j4.Add(p[3]);
                j5.Add(p[4]);
                j6.Add(p[5]);
            }
        }

        /// <summary>
        /// Two-joint version of Converter. jointPosition must be non-null, and every array needs at
        /// least two entries.
        /// </summary>
        public static void Converter2(List<double[]> jointPosition, out List<double> j1, out List<double> j2)
        {
            j1 = new List<double>();
            j2 = new List<double>(); 

            double[] p = null; 

            foreach (double[] d in jointPosition)
            {
                p = d;
                j1.Add(p[0]);
                j2.Add(p[1]);
            }
        }

        /// <summary>
        /// Returns generated validation code for every procedure of a complete solution. code stays
        /// null otherwise.
        /// </summary>
        public static void MotionGeometry(string sessionName, Solution solution, out string code)
        {
            code = null;

            if (!solution.IsComplete)
            {
                return;
            }

            IReadOnlyCollection<Procedure> procedures = solution.ControlGroup.Executor.Procedures;
            code = GetResults(sessionName, procedures.ToList());
        }

        /// <summary>
        /// Lists the alias and start time of each action in one sequence, plus the sequence start
        /// time repeated once per action. procedureNumber is zero-based here and is clamped down to
        /// the last procedure.
        /// </summary>
        public static void ActionStartTime(Solution solution, [Default(0)] int procedureNumber, [Default(0)] int sequenceNumber,
            out List<string> actionAlias, out List<double> actionStartTime, out List<double> sequenceStartTime)
        {
            actionAlias = new List<string>();
            actionStartTime = new List<double>();
            sequenceStartTime = new List<double>();

            if (procedureNumber > solution.ControlGroup.Executor.Procedures.Count - 1)
            {
                procedureNumber = solution.ControlGroup.Executor.Procedures.Count - 1;
            }

            Procedure procedure = solution.ControlGroup.Executor.Procedures.ElementAt(procedureNumber);
            
            // An out-of-range sequenceNumber returns the three empty lists instead of throwing.
            if (sequenceNumber > procedure.SimulationGraph.Sequences.Count - 1)
            {
                return;
            }

            Sequence sequence = procedure.SimulationGraph.Sequences[sequenceNumber];
            
            // The lists stay empty for an incomplete solution, even though the procedure and
            // sequence have already been looked up.
            if (!solution.IsComplete)
            {
                return;
            }
            
            string alias;
            double time;

            foreach (Action action in sequence.Actions)
            {
                alias = action.Identity.Alias;
                Units.Time.s t = action.StartTime;
                time = t.Value;

                actionAlias.Add(alias);
                actionStartTime.Add(time);

                // The sequence start is added once per action so that all three lists stay aligned
                // index for index. Example: 3 actions give three identical sequenceStartTime
                // entries.
                Units.Time.s tm = sequence.StartTime;
                sequenceStartTime.Add(tm.Value);
            }
        }

        /// <summary>
        /// Returns one-based positions of motion actions whose chosen notification list holds an
        /// alert of solvingAlertType. Positions are counted in the flattened list of all actions
        /// from all sequences of the procedure. procedureNumber is one-based here, which is why its
        /// default is 1.
        /// </summary>
        public static void ActionAlertFilter(Solution solution, [Default(1)] int procedureNumber, [Default(SolvingAlertType.PositionOutOfReachAlert)] SolvingAlertType solvingAlertType,
            [Default(true)] bool targetValidationStep, [Default(false)] bool transitionalNotifications, out List<int> actionIndexes)
        {
            actionIndexes = new List<int>();

            if (!solution.IsComplete)
            {
                return;
            }

            // Values of zero or below select the first procedure; values above the count select
            // the last. Example: 3 procedures and procedureNumber 5 give ElementAt(2).
            if (procedureNumber <= 0)
            {
                procedureNumber = 1;
            }
            else
            {
                // assume the procedure number as natural
                if (procedureNumber > solution.ControlGroup.Executor.Procedures.Count)
                {
                    procedureNumber = solution.ControlGroup.Executor.Procedures.Count;
                }
            }

            Procedure procedure = solution.ControlGroup.Executor.Procedures.ElementAt(procedureNumber - 1);
            
            if (procedure.SimulationGraph.Sequences == null)
            {
                return;
            }

            // The flattened order is sequence by sequence, and within each sequence the actions
            // appear in their stored order. This order fixes the numbering of the returned
            // indexes.
            List<Action> actions = new List<Action>();
            
            foreach (Sequence seq in procedure.SimulationGraph.Sequences)
            {
                actions.AddRange(seq.Actions);
            }
            
            for (int i = 0; i < actions.Count; i++)
            {
                // Actions that are not motions, or that have no SolvedState, are skipped but still
                // take up their position, so the numbering matches the full action list.
                if (!(actions[i] is MotionAction motionAction) || motionAction.SolvedState == null)
                {
                    continue;
                }

                List<Alerts.Alert> notifications;

                // Chooses the list to inspect. With targetValidationStep true it is
                // TargetSolvingNotifications, otherwise Notifications. When both flags are true,
                // the transitional kinematic state's notifications replace that choice;
                // transitionalNotifications alone has no effect.
                if (targetValidationStep)
                {
                    notifications = motionAction.SolvedState.TargetSolvingNotifications;
                }
                else
                {
                    notifications = motionAction.SolvedState.Notifications;
                }
                
                if (transitionalNotifications && targetValidationStep)
                {
                    notifications = motionAction.SolvedState.TransitionalKinematicState.Notifications;
                }

                // Each case tests with the is operator, so an alert of a derived class also
                // matches. A SolvingAlertType value with no case adds nothing.
                switch (solvingAlertType)
                {
                    case (SolvingAlertType.PositionOutOfReachAlert):

                        if (notifications.Any(a => a is Alerts.Kinematics.PositionOutOfReachAlert))
                        {
                            // The index is one-based. Example: for actions [non-motion, motion A,
                            // motion B] with the alert only on B, the result is [3].
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.ConfigurationResolutionAlert:

                        if (notifications.Any(a => a is Alerts.PathPlanning.ConfigurationResolutionAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.SingularPositionAlert:

                        if (notifications.Any(a => a is Alerts.Kinematics.SingularPositionAlert))
                        {
                           actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.TargetCollisionAlert:

                        if (notifications.Any(a => a is Alerts.Kinematics.TargetCollisionAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.TargetOutOfReachAlert:

                        if (notifications.Any(a => a is Alerts.Kinematics.TargetOutOfReachAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.MechanismConstraintsAlert:

                        if (notifications.Any(a => a is Alerts.Kinematics.MechanismConstraintsAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.TargetConstraintsAlert:

                        if (notifications.Any(a => a is Alerts.Kinematics.TargetConstraintsAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.ConfigurationAlert:

                        if (notifications.Any(a => a is Alerts.Kinematics.ConfigurationAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.JointLimitAlert:

                        if (notifications.Any(a => a is Alerts.Kinematics.JointLimitAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.SingularityAlert:

                        if (notifications.Any(a => a is Alerts.Kinematics.SingularityAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.KinematicConversionAlert:

                        if (notifications.Any(a => a is Alerts.PathPlanning.KinematicConversionAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }
                        
                        break;
                    
                    case SolvingAlertType.OrientationChangeAlert:

                        if (notifications.Any(a => a is Alerts.PathPlanning.OrientationChangeAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }
                        
                        break;
                    
                    case SolvingAlertType.SpaceConversionAlert:

                        if (notifications.Any(a => a is Alerts.PathPlanning.SpaceConversionAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }
                        
                        break;
                    
                    case SolvingAlertType.ConfigurationChangeAlert:

                        if (notifications.Any(a => a is Alerts.PathPlanning.ConfigurationChangeAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                    
                    case SolvingAlertType.OrientationResolutionAlert:

                        if (notifications.Any(a => a is Alerts.PathPlanning.OrientationResolutionAlert))
                        {
                            actionIndexes.Add(i + 1);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Returns the configuration and solved data of one action. Procedure and action numbers
        /// are one-based; 0 selects the last, values above the count are clamped to the last, and
        /// negative values are not adjusted. Every output stays null for an incomplete solution or
        /// a non-motion action.
        /// </summary>
        public static void ActionSolvedState(Solution solution, [Default(1)] int procedureNumber, [Default(1)] int actionNumber,
            out string alias, out Target initialTarget, out Target solvedTarget, out TargetState targetState, out Geometry.MotionGeometry geometry, out Timeline path)
        {
            alias = null;
            initialTarget = null;
            solvedTarget = null;
            targetState = null;
            geometry = null;
            path = null;

            // Here 0 means the last procedure, whereas ActionAlertFilter maps 0 to the first.
            if (procedureNumber == 0)
            {
                procedureNumber = solution.ControlGroup.Executor.Procedures.Count;
            }
            else
            {
                if (procedureNumber > solution.ControlGroup.Executor.Procedures.Count)
                {
                    procedureNumber = solution.ControlGroup.Executor.Procedures.Count;
                }
            }

            Procedure procedure = solution.ControlGroup.Executor.Procedures.ElementAt(procedureNumber - 1);
            if (procedure.SimulationGraph.Sequences == null)
            {
                return;
            }

            // Actions are numbered across all sequences in order, the same flattened numbering
            // ActionAlertFilter returns, so an index from it can be passed in as actionNumber.
            List<Action> actions = new List<Action>();

            foreach (Sequence seq in procedure.SimulationGraph.Sequences)
            {
                actions.AddRange(seq.Actions);
            }
            
            // Example: 4 actions in all and actionNumber 0 give actions[3]; actionNumber 9 also
            // gives actions[3].
            if (actionNumber == 0)
            {
                actionNumber = actions.Count;
            }
            else
            {
                if (actionNumber > actions.Count)
                {
                    actionNumber = actions.Count;
                }
            }

            Action action = actions[actionNumber - 1];
            
            MotionAction motionAction = action as MotionAction;

            if (!solution.IsComplete)
            {
                return;
            }

            if (motionAction != null)
            {
                alias = action.Identity.Alias;
                // initialTarget comes from Settings and solvedTarget from SolvedSettings, so the
                // caller gets the target from both settings objects of the same action.
                initialTarget = motionAction.Settings.Target;
                solvedTarget = motionAction.SolvedSettings.Target;
                targetState = motionAction.SolvedState;
                geometry = motionAction.Geometry;
                // path is the action's Timeline, which holds the key and trajectory samples that
                // GetProperties and GetResults read.
                path = motionAction.Timeline;
            }
        }
        #endregion

        #region automatic properties

        /// <summary>
        /// Every list starts empty, so a Trajectory built by any constructor never exposes null
        /// lists. The setters are internal.
        /// </summary>
        public List<MatrixFrame> Frames { get; internal set; } = new List<MatrixFrame>();

        public List<double[]> JointPositions { get; internal set; } = new List<double[]>();

        /// <summary>
        /// The procedure and two-sample constructors store running sums here; the resampling
        /// constructor stores each sample's own displacement.
        /// </summary>
        public List<double> PositionDisplacement { get; internal set; } = new List<double>();

        public List<double> OrientationDisplacement { get; internal set; } = new List<double>();

        /// <summary>
        /// Holds times measured across the whole procedure, not local to each motion. Each
        /// constructor builds them with its own offsets.
        /// </summary>
        public List<double> Time { get; internal set; } = new List<double>();

        /// <summary>
        /// The Solved lists read each sample's SolvedMotionState; the Admissible lists below read
        /// its AdmissibleMotionState, so the two can be compared index by index.
        /// </summary>
        public List<double[]> SolvedJointVelocities { get; internal set; } = new List<double[]>();

        public List<double[]> SolvedJointAccelerations { get; internal set; } = new List<double[]>();

        public List<double> SolvedPositionSpeed { get; internal set; } = new List<double>();

        public List<double> SolvedPositionAcceleration { get; internal set; } = new List<double>();

        public List<double> SolvedOrientationVelocity { get; internal set; } = new List<double>();

        public List<double> SolvedOrientationAcceleration { get; internal set; } = new List<double>();

        public List<double[]> AdmissibleJointVelocities { get; internal set; } = new List<double[]>();

        public List<double[]> AdmissibleJointAccelerations { get; internal set; } = new List<double[]>();

        public List<double> AdmissiblePositionSpeed { get; internal set; } = new List<double>();

        public List<double> AdmissiblePositionAcceleration { get; internal set; } = new List<double>();

        public List<double> AdmissibleOrientationVelocity { get; internal set; } = new List<double>();

        public List<double> AdmissibleOrientationAcceleration { get; internal set; } = new List<double>();

        #endregion

        #region constructors 

        /// <summary>
        /// Builds one entry per sample of a SequenceSampleCollection made from all motions of the
        /// procedure's simulation graph. traj is passed to that collection unchanged.
        /// </summary>
        public Trajectory(Procedure procedure, bool traj = true)
        {
            double dP = 0;
            double dOr = 0;

            SequenceSampleCollection collection = new SequenceSampleCollection(procedure.SimulationGraph.Motions,traj);

            int count = collection.Count;

            // Replaces the empty lists with new ones sized to the sample count, so the lists do
            // not grow while the loop below adds entries.
            InitializeCollections(count);
            Units.Time.s dT = (Units.Time.s) 0;

            foreach (var sd in collection)
            {
                // Sample times are local to their motion. dT adds the length of the motions
                // already passed. Example: after a motion whose last sample is at 2, a sample at
                // 0.5 of the next motion is stored as 2.5.
                Units.Time.s t = sd.Time + dT;
                Time.Add(t.Value);

                JointPositions.Add(sd.JointPositions.Values);

                // The sums are cumulative. Example: per-sample displacements 0.1, 0.2 and 0.3 are
                // stored as 0.1, 0.3 and 0.6.
                dP += sd.PositionDisplacement.Value;
                PositionDisplacement.Add(dP);

                dOr += sd.OrientationDisplacement.Value;
                OrientationDisplacement.Add(dOr);

                SolvedJointVelocities.Add(sd.SolvedMotionState.JointSpeeds.Values);
                SolvedJointAccelerations.Add(sd.SolvedMotionState.JointAccelerations.Values);
                SolvedPositionSpeed.Add(sd.SolvedMotionState.PositionSpeed.Value);
                SolvedPositionAcceleration.Add(sd.SolvedMotionState.PositionAcceleration.Value);
                SolvedOrientationVelocity.Add(sd.SolvedMotionState.OrientationSpeed.Value);
                SolvedOrientationAcceleration.Add(sd.SolvedMotionState.OrientationAcceleration.Value);

                AdmissibleJointVelocities.Add(sd.AdmissibleMotionState.JointSpeeds.Values);
                AdmissibleJointAccelerations.Add(sd.AdmissibleMotionState.JointAccelerations.Values);
                AdmissiblePositionSpeed.Add(sd.AdmissibleMotionState.PositionSpeed.Value);
                AdmissiblePositionAcceleration.Add(sd.AdmissibleMotionState.PositionAcceleration.Value);
                AdmissibleOrientationVelocity.Add(sd.AdmissibleMotionState.OrientationSpeed.Value);
                AdmissibleOrientationAcceleration.Add(sd.AdmissibleMotionState.OrientationAcceleration.Value);

                Frames.Add(sd.SolvedPosition);
                
                // A Parameter that is almost 1, within MathNet's default tolerance, marks the end
                // of a motion. That sample's time is added to dT only after the sample has been
                // stored, so the end sample keeps the old offset.
                if (Precision.AlmostEqual(sd.Parameter, 1))
                {
                    dT += sd.Time;
                }
            }
        }

        /// <summary>
        /// For each sequence that has motions, walks consecutive sample pairs and adds interpolated
        /// samples between them at intervals of stepTime. Sequences are laid end to end by adding
        /// each sequence's Timeline duration to dT.
        /// </summary>
        public Trajectory(Procedure procedure, double stepTime, bool traj)
        {
            double dP = 0;
            double dOr = 0;
            double dT = 0;
            
            for (int i = 0; i < procedure.SimulationGraph.Sequences.Count; i++)
            {
                Sequence sequence = procedure.SimulationGraph.Sequences[i];

                // A sequence without motions adds no samples and does not advance dT.
                if (sequence.Motions.Count <= 0)
                {
                    continue;
                }

                SequenceSampleCollection collection = new SequenceSampleCollection(sequence, traj);
                
                // lDP and lDOr both add up the spacing of earlier pairs within the sequence. lDOr
                // only offsets the stored time; lDP is reset at the end of a motion and is also
                // passed into the interpolation.
                double lDP = 0;
                double lDOr = 0;

                Sample lastSample = null;
                
                foreach (var sampleClass in collection)
                {
                    // The first sample only opens the first pair. A sequence with a single sample
                    // therefore adds nothing, and the last sample of a sequence opens no pair.
                    if (lastSample == null)
                    {
                        lastSample = sampleClass;
                        continue;
                    }

                    Sample nextSample = sampleClass;
                    
                    // The pair spacing is the duration of the first joint-position polynomial
                    // stored on lastSample. Example: 0.01 with stepTime 0.003 gives 4 samples, at
                    // local offsets 0, 0.003, 0.006 and 0.009.
                    int count = (int)Math.Ceiling(lastSample.MotionSplines.JointPositionSplines.CubicPolynomials[0].Duration.Value / stepTime);

                    // A Parameter that is almost 1 marks a motion's end, so the interpolation
                    // offset starts again from zero for the next motion.
                    if (Precision.AlmostEqual(lastSample.Parameter, 1))
                    {
                        lDP = 0;
                    }

                    for (int j = 0; j < count; j++)
                    {
                        Units.Time.s nextSampleTime = (Units.Time.s) (stepTime * j + lDP);
                        
                        Sample sample = Sample.InterpolateSpline(lastSample, lDP, nextSample, nextSampleTime);

                        // Global time = step offset + earlier sequences (dT) + earlier pairs in
                        // this sequence (lDOr).
                        Time.Add(stepTime * j + dT + lDOr);

                        JointPositions.Add(sample.JointPositions.Values);

                        // Unlike the other two constructors, the displacement lists get each
                        // interpolated sample's own value rather than a running sum.
                        dP += sample.PositionDisplacement.Value;
                        PositionDisplacement.Add(sample.PositionDisplacement.Value);

                        dOr += sample.OrientationDisplacement.Value;
                        OrientationDisplacement.Add(sample.OrientationDisplacement.Value);

                        SolvedJointVelocities.Add(sample.SolvedMotionState.JointSpeeds.Values);
                        SolvedJointAccelerations.Add(sample.SolvedMotionState.JointAccelerations.Values);
                        SolvedPositionSpeed.Add(sample.SolvedMotionState.PositionSpeed.Value);
                        SolvedPositionAcceleration.Add(sample.SolvedMotionState.PositionAcceleration.Value);
                        SolvedOrientationVelocity.Add(sample.SolvedMotionState.OrientationSpeed.Value);
                        SolvedOrientationAcceleration.Add(sample.SolvedMotionState.OrientationAcceleration.Value);

                        AdmissibleJointVelocities.Add(sample.AdmissibleMotionState.JointSpeeds.Values);
                        AdmissibleJointAccelerations.Add(sample.AdmissibleMotionState.JointAccelerations.Values);
                        AdmissiblePositionSpeed.Add(sample.AdmissibleMotionState.PositionSpeed.Value);
                        AdmissiblePositionAcceleration.Add(sample.AdmissibleMotionState.PositionAcceleration.Value);
                        AdmissibleOrientationVelocity.Add(sample.AdmissibleMotionState.OrientationSpeed.Value);
                        AdmissibleOrientationAcceleration.Add(sample.AdmissibleMotionState.OrientationAcceleration.Value);

                        Frames.Add(sample.SolvedPosition);
                    }

                    // Both offsets advance by the spacing of the pair just processed before the
                    // next sample becomes the start of the next pair.
                    lDP += lastSample.MotionSplines.JointPositionSplines.CubicPolynomials[0].Duration.Value;
                    lDOr += lastSample.MotionSplines.JointPositionSplines.CubicPolynomials[0].Duration.Value;

                    lastSample = nextSample;
                }

                // Moves the time offset forward by the full timeline duration of the sequence,
                // whatever times its samples reached.
                dT += sequence.Timeline.Duration.Value;
            }
        }

        /// <summary>
        /// Interpolates between two samples at fractions that run from 0 towards 1. fromTime is
        /// reused to hold to.Time, and t keeps the start time.
        /// </summary>
        public Trajectory(Sample from, Sample to, double stepTime)
        {
            double dP = 0;
            double dOr = 0;

            Units.Time.s fromTime = from.Time;

            double t = fromTime.Value;

            fromTime = to.Time;
            
            // Example: from.Time 1.0, to.Time 1.01 and stepTime 0.003 give ceil(3.33) = 4 samples.
            // If to.Time is earlier than from.Time, the count is zero or negative and nothing is
            // added.
            int numberOfSamples = (int) Math.Ceiling((fromTime.Value - t) / stepTime);
            // Each step advances the fraction of the interval by the step's share of the time span.
            double multiplyingFactor = stepTime / (fromTime.Value - t);
            
            for (int i = 0; i < numberOfSamples; i++)
            {
                // With the numbers above the fractions are 0, 0.3, 0.6 and 0.9, so the end sample
                // `to` itself is never produced.
                double time = i * multiplyingFactor;
                Sample sample = Sample.InterpolateSpline(from,time, to, false); 

                // The stored time is the interpolated sample's own time rather than a value
                // computed here.
                Time.Add(sample.Time.Value);
                this.JointPositions.Add(sample.JointPositions.Values);

                dP += sample.PositionDisplacement.Value;
                PositionDisplacement.Add(dP);
                
                dOr += sample.OrientationDisplacement.Value;
                OrientationDisplacement.Add(dOr);

                SolvedJointVelocities.Add(sample.SolvedMotionState.JointSpeeds.Values);
                SolvedJointAccelerations.Add(sample.SolvedMotionState.JointAccelerations.Values);
                SolvedPositionSpeed.Add(sample.SolvedMotionState.PositionSpeed.Value);
                SolvedPositionAcceleration.Add(sample.SolvedMotionState.PositionAcceleration.Value);
                SolvedOrientationVelocity.Add(sample.SolvedMotionState.OrientationSpeed.Value);
                SolvedOrientationAcceleration.Add(sample.SolvedMotionState.OrientationAcceleration.Value);

                AdmissibleJointVelocities.Add(sample.AdmissibleMotionState.JointSpeeds.Values);
                AdmissibleJointAccelerations.Add(sample.AdmissibleMotionState.JointAccelerations.Values);
                AdmissiblePositionSpeed.Add(sample.AdmissibleMotionState.PositionSpeed.Value);
                AdmissiblePositionAcceleration.Add(sample.AdmissibleMotionState.PositionAcceleration.Value);
                AdmissibleOrientationVelocity.Add(sample.AdmissibleMotionState.OrientationSpeed.Value);
                AdmissibleOrientationAcceleration.Add(sample.AdmissibleMotionState.OrientationAcceleration.Value);

                Frames.Add(sample.SolvedPosition);
            }
        }

        /// <summary>
        /// Swaps every list for a new empty list of the given capacity. Entries in the previous
        /// lists are not carried over, so it must run before any samples are added.
        /// </summary>
        private void InitializeCollections(int sampleCount)
        {
            Frames = new List<MatrixFrame>(sampleCount);
            JointPositions = new List<double[]>(sampleCount);
            PositionDisplacement = new List<double>(sampleCount);
            OrientationDisplacement = new List<double>(sampleCount);
            Time = new List<double>(sampleCount);
            SolvedJointVelocities = new List<double[]>(sampleCount);
            SolvedJointAccelerations = new List<double[]>(sampleCount);
            SolvedPositionSpeed = new List<double>(sampleCount);
            SolvedPositionAcceleration = new List<double>(sampleCount);
            SolvedOrientationVelocity = new List<double>(sampleCount);
            SolvedOrientationAcceleration = new List<double>(sampleCount);
            AdmissibleJointVelocities = new List<double[]>(sampleCount);
            AdmissibleJointAccelerations = new List<double[]>(sampleCount);
            AdmissiblePositionSpeed = new List<double>(sampleCount);
            AdmissiblePositionAcceleration = new List<double>(sampleCount);
            AdmissibleOrientationVelocity = new List<double>(sampleCount);
            AdmissibleOrientationAcceleration = new List<double>(sampleCount);
        }
        #endregion
        
        #region helper methods
        /// <summary>
        /// Builds C# source text: a static field Results holding one MotionPlanningValidator with
        /// the session name and a list with one MotionActionValidation array per procedure, one
        /// element per motion action. The shape is Results = { new
        /// MotionPlanningValidator("name",new List&lt;...&gt;(){ new MotionActionValidation[]{ new
        /// MotionActionValidation {...},},})}. Trailing commas are left in place, which C# accepts
        /// in these initializers.
        /// </summary>
        public static string GetResults(string sessionName, List<Procedure> procedures)
        {
            string validations =
                "public static object[] Results = { new MotionPlanningValidator(\"" + sessionName +
                "\",new List<MotionActionValidation[]>(){";

            foreach (Procedure procedure in procedures)
            {
                string validationlist = Environment.NewLine + "new MotionActionValidation[]{";

                foreach (Sequence sequence in procedure.SimulationGraph.Sequences)
                {
                    foreach (MotionAction action in sequence.Motions)
                    {
                        #region MotionActionValidation

                        string alias = null;
                        string jointPositionAtStart = null;
                        string positionAtStart = null;
                        string rotationAtStart = null;
                        string jointPositionAtEnd = null;
                        string positionAtEnd = null;
                        string rotationAtEnd = null;
                        string reference = null;
                        string blendParameters = null;
                        string lastJointPosition = null;
                        string duration = null;
                        string solvedTargetValidation = null;

                        // Aliases are wrapped in escaped quotes so the generated text contains
                        // string literals.
                        alias = "Alias = \"" + action.Identity.Alias + "\",";

                        /// The targets and definitions
                        if (action.Geometry.Reference != null)
                        {
                            reference = "Reference = \"" + action.Geometry.Reference.Identity.Alias + "\",";
                        }
                        else
                        {
                            reference = "Reference = null,";
                        }

                        // Joint-space motions cast Primitive to JointSpline and emit joint arrays.
                        // All other spaces cast it to ICurve and emit a 3-value position and a
                        // 4-value rotation. A primitive of the other type makes the cast throw
                        // InvalidCastException.
                        if (action.SolvedSettings.Space == MotionSpace.Joint)
                        {
                            // The doubled brace {{ is the string.Format escape for a literal
                            // brace. The array size comes from the joint count, so the declared
                            // length matches the listed values.
                            jointPositionAtStart = string.Format("JointPositionAtStart = new double[{0}]{{",
                                    ((JointSpline)action.Geometry.Primitive).PositionAtStart.Count) +
                                string.Join(",", ((JointSpline)action.Geometry.Primitive).PositionAtStart) + "},";
                            positionAtStart = "PositionAtStart = null,";
                            rotationAtStart = "RotationAtStart = null,";
                            jointPositionAtEnd = string.Format("JointPositionAtEnd = new double[{0}]{{",
                                    ((JointSpline)action.Geometry.Primitive).PositionAtEnd.Count) +
                                string.Join(",", ((JointSpline)action.Geometry.Primitive).PositionAtEnd) + "},";
                            positionAtEnd = "PositionAtEnd = null,";
                            rotationAtEnd = "RotationAtEnd = null,";
                        }
                        else
                        {
                            jointPositionAtStart = "JointPositionAtStart = null,";
                            positionAtStart = "PositionAtStart = new double[3]{" +
                                              string.Join(",", ((ICurve)action.Geometry.Primitive).PositionAtStart.Values) + "},";
                            rotationAtStart = "RotationAtStart = new double[4]{" +
                                              string.Join(",", ((ICurve)action.Geometry.Primitive).RotationAtStart.Components) +
                                              "},";
                            jointPositionAtEnd = "JointPositionAtEnd = null,";
                            positionAtEnd = "PositionAtEnd = new double[3]{" +
                                            string.Join(",", ((ICurve)action.Geometry.Primitive).PositionAtEnd.Values) + "},";
                            rotationAtEnd = "RotationAtEnd = new double[4]{" +
                                            string.Join(",", ((ICurve)action.Geometry.Primitive).RotationAtEnd.Components) +
                                            "},";
                        }

                        /// The blend parameteration applied
                        blendParameters = "BlendPositionParameters = new double[4]{" +
                                          string.Join(",", new double[]
                                          {
                                              action.Geometry.EntryHalfBlendPositionParameterOnPrimitive,
                                              action.Geometry.EntryStraightSectionPositionParameter,
                                              action.Geometry.ExitStraightSectionPositionParameter,
                                              action.Geometry.ExitHalfBlendPositionParameterOnPrimitive
                                          }) + "},";
                        blendParameters += "BlendRotationParameters = new double[4]{" +
                                           string.Join(",", new double[]
                                           {
                                               action.Geometry.EntryHalfBlendRotationParameterOnPrimitive,
                                               action.Geometry.EntryStraightSectionRotationParameter,
                                               action.Geometry.ExitStraightSectionRotationParameter,
                                               action.Geometry.ExitHalfBlendRotationParameterOnPrimitive
                                           }) + "},";

                        /// The last joint position on key samples
                        lastJointPosition = string.Format("LastJointPositionOnKeySamples = new double[{0}]{{",
                                action.Timeline.KeySamples.Last().JointPositions.Count) +
                            string.Join(",", action.Timeline.KeySamples.Last().JointPositions) + "},";

                        /// The last joint position reached on the trajectory samples
                        lastJointPosition += string.Format("LastJointPositionOnTrajectorySamples = new double[{0}]{{",
                                action.Timeline.TrajectorySamples.Last().JointPositions.Count) +
                            string.Join(",", action.Timeline.TrajectorySamples.Last().JointPositions) + "},";

                        /// The motion action duration
                        duration = string.Format("Duration = {0},", action.Duration.Value);

                        // Alerts is always written as null, and it is the only property without a
                        // trailing comma, because it closes the initializer.
                        solvedTargetValidation = "Alerts = null";

                        #endregion
                        
                        // Each motion action goes on its own line within its procedure's array.
                        validationlist += Environment.NewLine + "  new MotionActionValidation {" + alias +
                                          jointPositionAtStart + positionAtStart + rotationAtStart +
                                          jointPositionAtEnd + positionAtEnd + rotationAtEnd +
                                          reference + blendParameters + lastJointPosition + duration +
                                          solvedTargetValidation + "},";
                    }
                }

                validations = validations + validationlist + "},";
            }

            // Closes the list, the validator constructor call, the array initializer and the field
            // statement.
            return validations + "})};";
        }

        /// <summary>
        /// Converts the matrix frame to a QuaternionFrame and formats it the same way. A null frame
        /// gives null.
        /// </summary>
        public static string GetString(MatrixFrame matrixFrame)
        {
            if (matrixFrame == null)
            {
                return null;
            }

            return GetString(new QuaternionFrame(matrixFrame));
        }

        public static string GetString(QuaternionFrame quaternionFrame)
        {
            if (quaternionFrame == null)
            {
                return null;
            }

            // Output shape: new double[3]{x,y,z},new double[4]{...}, that is, position then
            // rotation components, with a comma between them and none at the end.
            string v3 = "new double[3]{" +
                        string.Join(",", quaternionFrame.Position.Values) + "},";

            string q = "new double[4]{" +
                       string.Join(",", quaternionFrame.Rotation.Components) + "}";

            return v3 + q;
        }

        public static string GetString(JointPositions jointPositions)
        {
            if (jointPositions == null)
            {
                return null;
            }

            // The declared array size is the joint count, so the text compiles as an array whose
            // length matches its values.
            return string.Format("new double[{0}]{{", jointPositions.Count) + string.Join(",", jointPositions) +
                   "}";
        }

        /// <summary>
        /// Formats a kinematic state as a brace-enclosed list of Name = value parts. Actor and
        /// reference aliases are inserted as they are, not wrapped in quotes. When a nested
        /// GetString returns null, concatenation treats it as empty, giving for example
        /// "JointPositions = ,".
        /// </summary>
        public static string GetString(KinematicState kinematicState)
        {
            string actor = null;
            string space = null;
            string reference = null;
            string jointpositions = null;
            string referencePosition = null;
            string actorBasePosition = null;
            string relativeActiveEndpointPosition = null;
            string activeEndpoint = null;


            // A null state returns null before any member is read.
            if (kinematicState == null)
            {
                return null;
            }

            actor = "Actor = " + kinematicState.KinematicActor.Identity.Alias + ",";

            space = string.Format("Space = {0},", kinematicState.MotionSpace);

            if (kinematicState.Reference != null)
            {
                reference = "Reference = " + kinematicState.Reference.Identity.Alias + ",";
            }
            else
            {
                reference = "Reference = null,";
            }

            jointpositions = "JointPositions = " + GetString(kinematicState.JointPositions) + ",";

            referencePosition = "ReferencePosition = " + GetString(kinematicState.ReferencePosition) + ",";

            relativeActiveEndpointPosition = "RelativeActiveEndpointPosition = " + 
                                             GetString(kinematicState.RelativeActiveEndpointPosition) + ",";

            activeEndpoint = "ActiveEndpoint = " + GetString(kinematicState.ActiveEndpointPosition) + ",";
            actorBasePosition = "ActorBasePosition = " + GetString(kinematicState.ActorBasePosition);

            // The parts are joined in this order: actor, space, joint positions, active endpoint,
            // reference, reference position, relative endpoint, actor base. This differs from the
            // order they were built in. Only the last part has no trailing comma.
            return "{" + actor + space + jointpositions + activeEndpoint + reference + referencePosition 
                       + relativeActiveEndpointPosition + actorBasePosition + "}";
        }
        #endregion
    }
}
