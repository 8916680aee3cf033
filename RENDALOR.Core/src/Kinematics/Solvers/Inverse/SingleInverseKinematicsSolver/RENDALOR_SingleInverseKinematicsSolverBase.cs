using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Alerts.Kinematics;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Kinematics.Workspace;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Resources;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using MathNet.Numerics.LinearAlgebra.Factorization;
using Quaternion = RENDALOR.Numerics.Quaternion;

namespace RENDALOR.Kinematics.Solvers.Inverse.SingleInverseKinematicsSolver
{
    /// <summary> Base class for all single inverse kinematic solvers. This class call inherit to create other single inverse kinematic solver using a Jacobian. </summary>
    internal abstract partial class
        RENDALOR_SingleInverseKinematicsSolverBase // abstract because the AnalyticJacobian is not implemented.
        : IInverseKinematicsSolver
    {
        /// <summary> Computes the Jacobian of the mechanism. This Jacobian contains the partial derivatives of the end effector transform with respect to the mechanism’s joint values. It can be used to approximate the behavior of the end effector for small changes of the joint values. </summary>
        /// <param name="mechanism">See KinematicGraphPath link.</param>
        /// <param name="mechanismConstraints">See MechanismConstraints link.</param>
        /// <param name="jointPosition">See JointPositions link.</param>
        /// <param name="endEffector">See QuaternionFrame link.</param>
        /// <param name="forwardSolverResults">See ForwardSolverResults link.</param>
        /// <param name="rootFrameOffset">See RENDALOR.Spatial.QuaternionFrame link.</param>
        /// <param name="endPointFrameOffset">See RENDALOR.Spatial.QuaternionFrame link.</param>
        /// <returns>See Matrix.</returns>
        public abstract Matrix AnalyticJacobian(KinematicGraph mechanism, MechanismConstraints mechanismConstraints,
            JointPositions jointPosition, QuaternionFrame endEffector, ForwardSolverResults forwardSolverResults, DualQuaternion rootFrameOffset = null, DualQuaternion endPointFrameOffset = null);

        #region - Vars -

        /// <summary> The solver w event. </summary>
        internal event EventHandler<SolverWEventArgs> SolverW;


        /// <summary> Solver w event arguments. </summary>
        internal class SolverWEventArgs : EventArgs
        {
            #region - Public properties -

            /// <summary> Gets or sets the w. </summary>
            /// <value> The w. </value>
            public double W { get; set; }

            #endregion
        }

        /// <summary> The solver iteratiion event. </summary>
        internal event EventHandler<SolverIterationEventArgs> SolverIteration;


        /// <summary> Solver iterattion event arguments. </summary>
        internal partial class SolverIterationEventArgs : EventArgs
        {
            /// <summary> Initializes the arguments with the singularity values of the iteration. </summary>
            public SolverIterationEventArgs(double[] svdS)
            {
                SvdS = svdS;
            }

            #region - Local properties -

            /// <summary> Gets or sets the singularity values. </summary>
            /// <value> The singularity values. </value>
            public double[] SvdS { get; set; }

            #endregion
        }

        /// <summary> Gets or sets the joints of the mechanism taken into account by the solver. </summary>
        /// <value> The mechanism joints. </value>
        private IReadOnlyList<Joint> MechanismJoints { get; set; }

        /// <summary> Joint singularity detected. </summary>
        /// <value> The joint singularity detected. </value>
        protected bool[] JointSingularityDetected { get; set; }

        /// <summary>Gets or sets the state of the clamp.</summary>
        /// <value>The state of the clamp.</value>
        public bool[] JointClamp { get; set; }


        /// <summary> Gets or sets the joint range limit detection thresholds. </summary>
        /// <value> The joint range limit detection thresholds. </value>
        public IUnitizedValue[] JointRangeLimitDetectionThreshold { get; set; }


        /// <summary> Gets or sets the state of the joint range limit detected. </summary>
        /// <value> The state of the joint range limit detected. </value>
        public bool[] JointRangeLimitDetected { get; set; }

        /// <summary> Gets or sets the maximum delta revolute joint. </summary>
        /// <value> The maximum delta revolute joint. </value>
        public double RevoluteJointMaxDelta { get; set; }

        /// <summary>Gets or sets the prismatic joint maximum delta.</summary>
        /// <value>The prismatic joint maximum delta.</value>
        public double PrismaticJointMaxDelta { get; set; }


        /// <summary> Gets or sets the maximum value of the joint. </summary>
        /// <value> The maximum value of the joint. </value>
        public double[] JointMaxChange { get; set; }

        #endregion

        #region - Methods -

        /// <summary>Solves the inverse kinematics using the active joints of the mechanism.</summary>
        /// <param name="solverSettings">The <see cref="InverseSolverSettings" />.</param>
        /// <param name="solverResults">The <see cref="InverseSolverResults" />.</param>
        /// <returns>The solved joint positions.</returns>
        public JointPositions Solve(InverseSolverSettings solverSettings, out InverseSolverResults solverResults)
        {
            return Solve(solverSettings, out solverResults, true);
        }

        /// <summary>Solves the inverse kinematics.</summary>
        /// <param name="solverSettings">The <see cref="InverseSolverSettings" />.</param>
        /// <param name="solverResults">The <see cref="InverseSolverResults" />.</param>
        /// <param name="useActiveJoints">A value indicating whether use active joints.</param>
        /// <returns>The solved joint positions.</returns>
        public JointPositions Solve(InverseSolverSettings solverSettings, out InverseSolverResults solverResults, bool useActiveJoints)
        {
            if (solverSettings == null)
                throw new ArgumentInvalidAlert("Missing solver settings.", "solver settings");

            KinematicGraph mechanism = solverSettings.KinematicGraph;
            List<Alert> alerts = new List<Alert>();
            JointPositions initialJointPositions = solverSettings.InitialJointPositions;
            MechanismConstraints mechanismConstraints = solverSettings.MechanismConstraints;
            TargetConstraints targetConstraints = solverSettings.TargetConstraints;
            SolverConstraints solverConstraints = solverSettings.SolverConstraints;
            DualQuaternion endPointFrameOffset = solverSettings.EndPointFrameOffset;

            // Settings stored on the creating mechanism override the given ones.
            KinematicGraph kinematicGraphOverride = null;
            if (solverSettings.KinematicGraph.Creator != null)
            {
                // With two or more mechanical groups, the settings come from the first group's
                // creator rather than the graph's creator.
                Mechanism creator = solverSettings.KinematicGraph.MechanicalGroups.Count >= 2
                    ? solverSettings.KinematicGraph.MechanicalGroups[0].Creator
                    : solverSettings.KinematicGraph.Creator;

                if (creator.ExtensionProperties.TryGetValue("KinematicGraphOverride", out object graphOverride) &&
                    graphOverride is KinematicGraph overrideGraph)
                    kinematicGraphOverride = overrideGraph;

                // Only non-null parts of the stored settings replace the given ones. Missing parts
                // keep the values from solverSettings.
                if (creator.ExtensionProperties.TryGetValue("KinematicSettings", out object settings) &&
                    settings is KinematicSettings kinematicSettings)
                {
                    if (kinematicSettings.MechanismConstraints != null)
                        mechanismConstraints = kinematicSettings.MechanismConstraints;

                    if (kinematicSettings.TargetConstraints != null)
                        targetConstraints = kinematicSettings.TargetConstraints;

                    if (kinematicSettings.SolverConstraints != null)
                        solverConstraints = kinematicSettings.SolverConstraints;
                }
            }

            JointPositions jointPositions = InverseSolvingArgumentsValidation(mechanism, initialJointPositions,
                solverSettings.SolvedTarget, solverSettings.JointTarget, mechanismConstraints, targetConstraints,
                solverConstraints, ref alerts, useActiveJoints);
            // Allocated only after validation, because MechanismJoints is set there.
            JointRangeLimitDetected = new bool[MechanismJoints.Count];

            // A joint target needs no solving.
            if (solverSettings.JointTarget != null)
            {
                JointRangeLimitDetection(solverSettings.JointTarget);
                solverResults = new InverseSolverResults(solverSettings.KinematicGraph, solverSettings.JointTarget,
                    new QuaternionFrame(Vector3D.Default, Quaternion.Zero, false), 0d, 0, new List<Alert>());
                return solverSettings.JointTarget;
            }

            // Ranges are applied before the step bounds are derived, so JointMaxDelta and
            // JointMaxAngle read the constrained range lengths.
            JointRangeClamp(jointPositions, mechanismConstraints);

            // The override graph, when present, is used only for the conversions between virtual
            // and real joints. Forward kinematics and the Jacobian still use mechanism.
            JointPositions virtualJointPositions = kinematicGraphOverride != null
                ? kinematicGraphOverride.GetVirtualJointPositions(jointPositions)
                : mechanism.GetVirtualJointPositions(jointPositions);
            JointMaxDelta(virtualJointPositions, solverConstraints);
            JointMaxAngle(virtualJointPositions, solverConstraints);

            // Initial pose and error
            JointSingularityDetected = new bool[MechanismJoints.Count];
            ForwardSolverSettings forwardSolverSettings = new ForwardSolverSettings(mechanism, jointPositions,
                (IEligibleForFkReturn)solverSettings.RootFrame, false);
            DualQuaternion endPoint = mechanism.ForwardSolver.SolveDual(forwardSolverSettings, out ForwardSolverResults forwardSolverResults);
            if (endPointFrameOffset != null)
                endPoint = endPoint.Multiply(endPointFrameOffset, true);

            QuaternionFrame flange = new QuaternionFrame(endPoint);
            QuaternionFrame error = ComputeError(solverSettings.SolvedTarget, flange);
            error = ComputeUnderConstrainedError(error, solverSettings.SolvedTarget, flange, targetConstraints);

            QuaternionFrame previousMeanError = error;
            double[] firstJointValues = virtualJointPositions.Values.ToArray();
            double[] medianJointValues = firstJointValues;
            bool unstable = false;
            QuaternionFrame previousError = error;
            double[] singularValues = null;
            int instabilityCount = 0;
            int iteration = 0;

            Stopwatch stopwatch = new Stopwatch();
            // The watch only runs when a time limit is used. Otherwise the reported elapsed time
            // is 0.
            if (solverConstraints.UseMaximumAllowedTime)
                stopwatch.Start();

            bool converged = ConvergenceTest(error, solverConstraints);
            bool stagnated = false;
            bool singular = false;
            bool meanErrorStable = false;
            bool meanErrorNearlyStable = false;

            while (!converged && !stagnated && !singular)
            {
                // Hitting the iteration cap adds a failure alert and leaves the loop. The last
                // computed pose and error are still returned.
                if (iteration >= solverConstraints.MaximumAllowedIterations)
                {
                    alerts.Add(new InverseSolvingFailedAlert(null));
                    break;
                }

                // Step
                Matrix jacobian = AnalyticJacobian(mechanism, mechanismConstraints, virtualJointPositions, flange,
                    forwardSolverResults, solverSettings.RootFrame, endPointFrameOffset);
                Svd<double> svd = jacobian.Svd(true);
                singularValues = svd.S.ToArray();

                // Runs before the step is applied, so singularity flags refer to the configuration
                // the Jacobian was taken at.
                DetectSingularityCrossing(mechanism, svd.S.ToArray(), solverConstraints);
                Vector delta = ComputeDeltaJointValue(mechanism, jacobian, svd, error, solverConstraints);
                // Steps are taken in virtual joint space. They are mapped back to real joints
                // before forward kinematics, because the forward solver takes real joint
                // positions.
                virtualJointPositions = ApplyDeltaJointValue(delta, virtualJointPositions);
                jointPositions = kinematicGraphOverride != null
                    ? kinematicGraphOverride.GetRealJointPositions(virtualJointPositions)
                    : mechanism.GetRealJointPositions(virtualJointPositions);

                JointRangeLimitDetection(jointPositions);
                virtualJointPositions = JointRangeLimitAvoidance(virtualJointPositions, solverConstraints);

                // New pose and error
                forwardSolverSettings = new ForwardSolverSettings(mechanism, jointPositions,
                    (IEligibleForFkReturn)solverSettings.RootFrame, false);
                endPoint = mechanism.ForwardSolver.SolveDual(forwardSolverSettings, out forwardSolverResults);
                if (endPointFrameOffset != null)
                    endPoint = endPoint.Multiply(endPointFrameOffset, true);

                flange = new QuaternionFrame(endPoint);
                error = ComputeError(solverSettings.SolvedTarget, flange);
                error = ComputeUnderConstrainedError(error, solverSettings.SolvedTarget, flange, targetConstraints);

                converged = ConvergenceTest(error, solverConstraints);
                stagnated = false;
                singular = false;

                // Evolution of the mean error
                if (iteration >= 5)
                {
                    QuaternionFrame meanError = ComputeMeanError(error, previousError);

                    // Counts as not decreasing when the previous mean position error is at most
                    // the current one, within the tolerance.
                    bool meanErrorNotDecreasing = Absolute.LessThanOrEqual((abs)previousMeanError.Position.EuclideanNorm,
                        (abs)meanError.Position.EuclideanNorm, solverConstraints.MeanErrorTolerance);
                    meanErrorStable = meanError.Position.EuclideanNorm < solverConstraints.MeanErrorTolerance &&
                                      meanError.Rotation.Norm < solverConstraints.MeanErrorTolerance &&
                                      meanErrorNotDecreasing;

                    // Same tests as above with a tolerance ten times larger. These feed the
                    // singular exit, which is checked before the stagnation exit.
                    bool meanErrorNearlyNotDecreasing = Absolute.LessThanOrEqual((abs)previousMeanError.Position.EuclideanNorm,
                        (abs)meanError.Position.EuclideanNorm, 10d * solverConstraints.MeanErrorTolerance);
                    meanErrorNearlyStable = meanError.Position.EuclideanNorm < 10d * solverConstraints.MeanErrorTolerance &&
                                            meanError.Rotation.Norm < 10d * solverConstraints.MeanErrorTolerance &&
                                            meanErrorNearlyNotDecreasing;

                    previousError = error;
                    previousMeanError = meanError;
                }
                else
                {
                    previousError = error;
                }

                // The singular exit is allowed only when the error is already within 1000 times
                // the mean error tolerance.
                bool errorNearTarget = error.Position.EuclideanNorm < 1000d * solverConstraints.MeanErrorTolerance &&
                                       error.Rotation.Norm < 1000d * solverConstraints.MeanErrorTolerance;

                // Singular directions
                bool[] singularDirections = new bool[singularValues.Length];
                for (int i = 0; i < singularValues.Length; i++)
                {
                    // Uses twice the detection tolerance, so this is broader than
                    // DetectSingularityCrossing. The negated comparison also marks NaN singular
                    // values.
                    if (!(singularValues[i] > 2d * solverConstraints.SingularityDetectionTolerance))
                        singularDirections[i] = true;
                }

                // Instability
                double[] lastJointValues = virtualJointPositions.Values.ToArray();
                // Three-point window: first, median and last joint values. The window only starts
                // sliding after the first iterations, so early comparisons reuse the initial
                // values.
                bool instabilityDetected = InstabilityDetection(firstJointValues, medianJointValues, lastJointValues, solverConstraints);
                if (iteration > 1)
                    firstJointValues = medianJointValues;
                if (iteration > 0)
                    medianJointValues = lastJointValues;
                if (instabilityDetected)
                    instabilityCount++;
                // Needs three detections, not necessarily consecutive, before the run counts as
                // unstable.
                if (instabilityCount > 2)
                    unstable = true;

                // Singular takes precedence over stagnated. Instability forces stagnation at any
                // iteration, while mean error stability needs more than five iterations.
                if (iteration > 5 && meanErrorNearlyStable && errorNearTarget && singularDirections.Any(s => s))
                    singular = true;
                else if ((iteration > 5 && meanErrorStable) || unstable)
                    stagnated = true;

                iteration++;
            }

            // Both stagnation and a singular exit are reported as out of reach. The singularity
            // alert is only considered when neither happened.
            if (stagnated || singular)
            {
                alerts.Add(new PositionOutOfReachAlert());
            }
            else
            {
                Alert singularityAlert = GetSingularityAlert(mechanism);
                if (singularityAlert != null)
                    alerts.Add(singularityAlert);
            }

            Alert jointLimitAlert = GetJointLimitAlert(mechanism);
            if (jointLimitAlert != null)
                alerts.Add(jointLimitAlert);

            // DetectSingularPosition returns true when the pose is not singular, so the alert is
            // added on false. It uses the singular values of the last Jacobian.
            if (solverSettings.CheckTargetSingularity && singularValues != null &&
                !DetectSingularPosition(mechanism, singularValues, solverConstraints))
                alerts.Add(new SingularPositionAlert());

            stopwatch.Stop();
            solverResults = new InverseSolverResults(solverSettings.KinematicGraph, jointPositions, error,
                stopwatch.ElapsedMilliseconds, iteration, alerts);
            return jointPositions;
        }

        /// <summary>Inverse solving arguments validation.</summary>
        /// <param name="kinematicGraph"> The <see cref="KinematicGraph" />.</param>
        /// <param name="initialJointPositions">Initial positions of the joint.</param>
        /// <param name="solvedTarget">The <see cref="QuaternionFrame" />.</param>
        /// <param name="jointTarget">The <see cref="JointPositions" /> </param>
        /// <param name="mechanismConstraints">The <see cref="MechanismConstraints" />.</param>
        /// <param name="targetConstraints">The <see cref="TargetConstraints" />.</param>
        /// <param name="solverConstraints">The <see cref="SolverConstraints" />.</param>
        /// <param name="alerts">The <see cref="List{T}"/>.</param>
        /// <param name="useActiveJoints">A value indicating whether use active joints.</param>
        /// <returns>A copy of the initial joint values.</returns>
        public JointPositions InverseSolvingArgumentsValidation(KinematicGraph kinematicGraph,
            JointPositions initialJointPositions, QuaternionFrame solvedTarget, JointPositions jointTarget,
            MechanismConstraints mechanismConstraints, TargetConstraints targetConstraints,
            SolverConstraints solverConstraints, ref List<Alert> alerts, bool useActiveJoints = true)
        {
            if (kinematicGraph == null)
                throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "Mechanism.");

            #region - Validate initial joints -

            // Validate initial joint positions
            if (initialJointPositions == null)
                throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "Initial joint positions.");

            // Set joints number
            MechanismJoints = useActiveJoints ? kinematicGraph.ActiveJoints : kinematicGraph.Joints;

            // Built before the count check, so a count mismatch can still fail inside this
            // constructor first.
            JointPositions initialJointPositionsBis =
                new JointPositions(MechanismJoints, initialJointPositions.Values, true);

            if(initialJointPositions.Count != MechanismJoints.Count)
                throw new RENDALOR_MotionSolvingAlert("Inverse kinematic solving failed.", "Incorrect number of initial joint positions.");

            // Validate mechanism constraints
            JointClamp = new bool[MechanismJoints.Count];

            if (mechanismConstraints.IsDefault)
            {
                alerts.Add(new MechanismConstraintsAlert());
            }

            if (mechanismConstraints.JointClamp != null)
            {
                if(mechanismConstraints.JointClamp.Length != MechanismJoints.Count)
                    throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "The number of joint clamp doesn't match mechanism joint number.");

                JointClamp = mechanismConstraints.JointClamp;

                // Adds the constraints alert only once, even when IsDefault already added it.
                if (!alerts.Any(a => a is MechanismConstraintsAlert))
                    alerts.Add(new MechanismConstraintsAlert());
            }

            if (mechanismConstraints.JointRange != null)
            {
                if(mechanismConstraints.JointRange.Length != MechanismJoints.Count)
                    throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "The number of joint range doesn't match mechanism joint number.");
            }

            // Validate limits
            if (solverConstraints.JointRangeLimitDetectionThreshold != null)
            {
                if(solverConstraints.JointRangeLimitDetectionThreshold.Length != MechanismJoints.Count)
                    throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "The number of joint limit detection threshold doesn't match mechanism joint number.");

                JointRangeLimitDetectionThreshold = solverConstraints.JointRangeLimitDetectionThreshold;
            }
            else
            {
                // Without explicit thresholds, each joint takes the revolute or prismatic default
                // according to its type.
                JointRangeLimitDetectionThreshold = new IUnitizedValue[MechanismJoints.Count];

                for (int i = 0; i < MechanismJoints.Count; i++)
                    JointRangeLimitDetectionThreshold[i] = MechanismJoints[i].Type == JointType.Revolute
                        ? (IUnitizedValue)solverConstraints.RevoluteJointRangeLimitDetectionThreshold
                        : solverConstraints.PrismaticJointRangeLimitDetectionThreshold;
            }

            // Validate initial joint positions
            if (mechanismConstraints.JointRange != null)
            {
                for (int i = 0; i < MechanismJoints.Count; i++)
                {
                    // Values are read from the caller's initialJointPositions, not the copy. Any
                    // joint outside its range aborts solving.
                    if (!mechanismConstraints.JointRange[i]
                            .Contains(((IMeasurement)initialJointPositions.ToMeasurement(i)).Value, false, false))
                    {
                        throw new ArgumentInvalidAlert("Inverse kinematic solving failed.",
                            "Initial joint positions out of defined joint range.");
                    }
                }
            }

            // Validate target and control
            if (solvedTarget == null && jointTarget == null)
                throw new ArgumentInvalidAlert("Inverse kinematic solving failed.", "Target.");

            // A joint target or non-default target constraints only adds an informational alert
            // here. The solving path itself is chosen in Solve.
            if (jointTarget != null || (!targetConstraints.IsDefault))
            {
                alerts.Add(new TargetConstraintsAlert());
            }
            #endregion

            return initialJointPositionsBis;
        }


        #region - Compute Delta -

        /// <summary>Computes the joint position delta.</summary>
        /// <param name="mechanism">The <see cref="KinematicGraph" /> </param>
        /// <param name="jacobian">The jacobian matrix.</param>
        /// <param name="svd">The <see cref="Svd{T}"/> decompostion of the jacobian matrix.</param>
        /// <param name="error">The <see cref="QuaternionFrame" /> error.</param>
        /// <param name="solverConstraints">The <see cref="SolverConstraints" />.</param>
        /// <returns>The joint position delta.</returns>
        internal Vector ComputeDeltaJointValue(KinematicGraph mechanism, Matrix jacobian, Svd<double> svd,
            QuaternionFrame error, SolverConstraints solverConstraints)
        {
            // Selectively damped least squares: each singular direction contributes a joint change
            // which is clamped with respect to the joint maximum delta.
            bool positionOnly = false;
            // Selectively damped least squares: each singular direction adds its own joint step,
            // and that step is capped by its own bound, so a small singular value cannot blow up
            // the total step.
            Vector solverUnknownsDelta = new Vector(jacobian.ColumnCount);

            double[] svdS = svd.S.ToArray();

            double[] jDelta = new double[MechanismJoints.Count];
            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                jDelta[i] = (positionOnly ? new Vector(new double[]{jacobian[0, i], jacobian[1, i], jacobian[2, i]}) : jacobian.Column(i)).EuclideanNorm;
            }

            // for each elements of the singular value diagonal matrix.
            for (int i = 0; i < svd.Rank; i++)
            {
                double singularValue = svdS[i];
                // Stops at the first singular value that is not above the avoidance tolerance. The
                // SVD lists singular values in descending order, so every later value is smaller
                // and would also fail. A NaN value fails the test as well.
                if (!(singularValue > solverConstraints.SingularityAvoidanceTolerance))
                    break;

                // Inverse gain of this direction. For example, s = 0.5 gives svI = 2, so the error
                // along this direction is doubled in joint space.
                double svI = 1d / singularValue;

                // Column U of the current singular direction
                Vector currentSvdU = (Vector)svd.U.Column(i);
                Vector errorSvdU = positionOnly ? (Vector)svd.U.Column(i, 0, 3) : currentSvdU;
                Vector errorDelta = (Vector)svd.VT.Row(i);

                double absU = errorSvdU.EuclideanNorm;
                double absVt = svd.VT.Row(i).AbsoluteMaximum();

                // Compute the current singular direction error.
                double singularDirectionNorm = currentSvdU.DotProduct(new Vector(error.ToValueArray()));

                // Compute dr
                double dr = 0d;
                // dr estimates how far the end effector would move for a unit step along this
                // direction: dr = (1/s_i) * sum_j |V_ij| * ||J column j||.
                for (int j = 0; j < MechanismJoints.Count; j++)
                {
                    dr += Math.Abs(errorDelta[j]) * jDelta[j];
                }

                dr = svI * dr;

                // Largest single joint change this direction would ask for: |(1/s_i) * (u_i . e)|
                // * max|V_ij|. For example, s = 0.5, u.e = 0.3 and max|V| = 0.8 give 0.48.
                double errorDeltaMax = Math.Abs(svI * singularDirectionNorm * absVt);

                // The prismatic bound is used when every joint is prismatic, or whenever
                // PrismaticJointMaxDelta is non-zero. So any mechanism with a prismatic joint
                // takes the prismatic bound for all directions. Both bounds come from
                // JointMaxDelta.
                double maxDelta = mechanism.Joints.All(joint => joint.Type == JointType.Prismatic) || !PrismaticJointMaxDelta.Equals(0d)
                    ? PrismaticJointMaxDelta
                    : RevoluteJointMaxDelta;

                // Shrinks the bound when the direction would move the end effector more than
                // |U_i|. For example, absU = 1, dr = 4 and maxDelta = 0.2 give 0.05. A dr of
                // exactly 1 leaves the bound unchanged.
                if (!Absolute.Equal(dr, 1d) && absU < dr)
                {
                    maxDelta = absU / dr * maxDelta;
                }

                // Compute the Delta
                Vector singularDelta = svI * singularDirectionNorm * errorDelta;

                // Uniform rescale, so the step keeps its direction. For example, errorDeltaMax
                // 0.48 against maxDelta 0.12 scales the step by 0.25.
                if (errorDeltaMax > maxDelta)
                {
                    singularDelta *= maxDelta / errorDeltaMax;
                }

                solverUnknownsDelta += singularDelta;
            }

            return solverUnknownsDelta;
        }

        /// <summary>Computes the damped inverse of the jacobian.</summary>
        /// <param name="jacobian">The jacobian matrix.</param>
        /// <param name="mechanism">The <see cref="KinematicGraph" />.</param>
        /// <param name="DampingFactor">The damping factor.</param>
        /// <returns>The damped inverse of the jacobian.</returns>
        internal Matrix JacobianInverse(Matrix jacobian, KinematicGraph mechanism, double DampingFactor)
        {
            // Seven rows: three position components and four quaternion components.
            Matrix jacobianInverse = new Matrix(mechanism.DegreesOfFreedom, 7);
            Svd<double> svd = jacobian.Svd(true);
            double[] values = new double[mechanism.DegreesOfFreedom * 7];

            for (int i = 0; i < svd.Rank; i++)
            {
                // Damped inverse gain s / (s^2 + lambda^2). For example, s = 0.1 and lambda = 0.1
                // give 5, against 10 undamped.
                double factor = svd.S[i] / (svd.S[i] * svd.S[i] + DampingFactor * DampingFactor);
                // The i-th direction is left undamped when joint i is prismatic.
                if (mechanism.Joints[i].Type == JointType.Prismatic)
                    factor = 1d;

                Matrix direction = new Matrix(7, mechanism.DegreesOfFreedom);
                for (int row = 0; row < svd.U.ColumnCount; row++)
                {
                    Vector vRow = (Vector)svd.VT.Row(i);
                    double u = svd.U.Transpose().At(i, row);
                    Vector scaledRow = vRow.Multiply(u);

                    for (int column = 0; column < scaledRow.Count; column++)
                    {
                        direction[row, column] = scaledRow[column];
                    }
                }

                double[] directionValues = direction.Transpose().Multiply(factor).Values;
                for (int k = 0; k < directionValues.Length; k++)
                {
                    values[k] += directionValues[k];
                }
            }

            jacobianInverse.Values = values;
            return jacobianInverse;
        }
        #endregion

        #region - Apply Delta -

        /// <summary>Applies the joint position delta.</summary>
        /// <param name="delta">The delta joint position vector.</param>
        /// <param name="jointPosition">The initial joint position vector to update.</param>
        /// <returns> The updated joint position.</returns>
        internal JointPositions ApplyDeltaJointValue(Vector delta, JointPositions jointPosition)
        {
            Vector scaledDelta = delta;
            double[] absDelta = new double[delta.Count];
            var currentJointValues = new double[jointPosition.Count];

            // Local limitation
            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                absDelta[i] = Math.Abs(delta[i]);
            }

            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                // Each revolute joint over its JointMaxChange rescales the whole vector. The
                // checks run in joint order on the already scaled vector, so the result is scaled
                // once per offending joint. For example, limit 0.1 against a change of 0.4 scales
                // everything by 0.25.
                if (MechanismJoints[i].Type == JointType.Revolute)
                {
                    absDelta[i] = Math.Abs(scaledDelta[i]);

                    if (absDelta[i] > JointMaxChange[i])
                    {
                        scaledDelta *= JointMaxChange[i] / absDelta[i];
                    }
                }
            }

            // Only revolute entries take the scaled values. Prismatic entries keep the step they
            // had on entry. The caller's delta vector is modified in place.
            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                if (MechanismJoints[i].Type == JointType.Revolute)
                {
                    delta[i] = scaledDelta[i];
                }
            }

            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                currentJointValues[i] = jointPosition.Values[i] + delta[i];
            }

            // The same JointPositions instance passed in is updated and returned. Callers that
            // keep the input see the new values.
            jointPosition.SetValues(currentJointValues, true);

            return jointPosition;
        }
        #endregion

        #region - Errors -

        /// <summary> Computes the difference between the target pose and the solved flange pose. </summary>
        /// <param name="target">The <see cref="QuaternionFrame" /> target.</param>
        /// <param name="flange">The <see cref="QuaternionFrame" /> flange.</param>
        /// <returns>
        ///     The position difference and the quaternion difference target minus flange, the target
        ///     quaternion taken on the flange's hemisphere, as <see cref="QuaternionFrame" />
        /// </returns>
        internal QuaternionFrame ComputeError(QuaternionFrame target, QuaternionFrame flange)
        {
            Vector3D positionError = target.Position - flange.Position;
            Quaternion rotationError = target.Rotation.NegateFrom(flange.Rotation).Subtract(flange.Rotation, false);
            return new QuaternionFrame(positionError, rotationError, false);
        }

        /// <summary> Computes the difference between the solved actual pose and the target pose. </summary>
        /// <param name="error">The error.</param>
        /// <param name="target">The <see cref="QuaternionFrame" /> target.</param>
        /// <param name="flange">The <see cref="QuaternionFrame" /> flange.</param>
        /// <param name="targetConstraints">The <see cref="TargetConstraints" />.</param>
        /// <returns>
        ///     The error in between both the actual pose and the target pose as <see cref="QuaternionFrame" />
        /// </returns>
        internal QuaternionFrame ComputeUnderConstrainedError(QuaternionFrame error, QuaternionFrame target,
            QuaternionFrame flange, TargetConstraints targetConstraints)
        {
            #region - Position -

            // A free position removes all position error, so only orientation drives the solve.
            if (targetConstraints.IsPositionFree)
            {
                error.Position = Vector3D.Default;
            }
            else if (!targetConstraints.AdditionalFreedom.IsPositionFixed)
            {
                // Partial position freedom replaces the error by the distance to the allowed band
                // on each constrained axis.
                Vector3D positionError = ApplyPositionError(error.Position, target.Position, flange.Position, targetConstraints);
                error.Position = positionError;
            }

            #endregion

            #region - Orientation -

            // A free orientation zeroes the rotation error, so orientation never blocks
            // convergence.
            if (targetConstraints.IsOrientationFree)
            {
                error.Rotation = Quaternion.Zero;
            }
            else if (targetConstraints.AdditionalFreedom != null && !targetConstraints.AdditionalFreedom.IsOrientationFixed)
            {
                error.Rotation = ApplyOrientationFreedom(target, flange, targetConstraints, true);
            }

            #endregion
            return error;

        }

        /// <summary> Applies the orientation freedom. </summary>
        /// <param name="target">The <see cref="QuaternionFrame" /> target.</param>
        /// <param name="flange">The <see cref="QuaternionFrame" /> flange.</param>
        /// <param name="targetConstraints">The <see cref="TargetConstraints" />.</param>
        /// <param name="useAllAxis">A value indicating whether use all axis.</param>
        /// <returns>The closest orientation that satisfies the orientation freedom axis.</returns>
        internal Quaternion ApplyOrientationFreedom(
            QuaternionFrame target,
            QuaternionFrame flange,
            TargetConstraints targetConstraints,
            bool useAllAxis = true)
        {
            Quaternion rotationError = Quaternion.Zero;

            Quaternion q0 = target.Rotation;
            RotationMatrix targetRotation = new RotationMatrix(q0);
            q0 = flange.Rotation;
            RotationMatrix flangeRotation = new RotationMatrix(q0);

            // Single-axis mode applies the freedom of the first constrained axis only, in the
            // order X, Y, Z.
            if (!useAllAxis)
            {
                // Apply the freedom of the first constrained axis only.
                RotationMatrix freeOrientation = targetRotation;
                UnitizedInterval<rad> freedom = null;
                Vector3D freeAxis = default;
                rad freeRotation = default;

                if (!targetConstraints.AdditionalFreedom.IsXRotationConstrained)
                {
                    freeOrientation = Workspace.Helpers.GetFreeOrientation(Axis.X, targetRotation, flangeRotation);
                    freedom = targetConstraints.AdditionalFreedom.XRotation;
                    freeAxis = freeOrientation.X;
                    freeRotation = targetRotation.Z.OrientedAngle(freeOrientation.Z, freeOrientation.X);
                }
                else if (!targetConstraints.AdditionalFreedom.IsYRotationConstrained)
                {
                    freeOrientation = Workspace.Helpers.GetFreeOrientation(Axis.Y, targetRotation, flangeRotation);
                    freedom = targetConstraints.AdditionalFreedom.YRotation;
                    freeAxis = freeOrientation.Y;
                    freeRotation = targetRotation.X.OrientedAngle(freeOrientation.X, freeOrientation.Y);
                }
                else if (!targetConstraints.AdditionalFreedom.IsZRotationConstrained)
                {
                    freeOrientation = Workspace.Helpers.GetFreeOrientation(Axis.Z, targetRotation, flangeRotation);
                    freedom = targetConstraints.AdditionalFreedom.ZRotation;
                    freeAxis = freeOrientation.Z;
                    freeRotation = targetRotation.Y.OrientedAngle(freeOrientation.Y, freeOrientation.Z);
                }

                if (freedom != null)
                {
                    if (double.IsNaN(freeRotation.Value))
                        throw new Alert(AlertTopics.Solving, AlertLevel.Error, "Orientation Error Computing Failed", "Invalid orientation constraint.");

                    // Wraps the angle to (-pi, pi] before comparing it with the freedom interval.
                    if (freeRotation > (rad)Math.PI)
                        freeRotation -= (rad)(2 * Math.PI);

                    if (!freedom.Contains(freeRotation, false, false))
                    {
                        // Rotates by the overshoot past the nearest bound, so the target ends on
                        // the interval edge.
                        freeOrientation = freeOrientation.Rotate(new RotationMatrix(freeAxis,
                            new Angle((freeRotation >= freedom.Max ? freedom.Max : freedom.Min) - freeRotation)));
                    }
                }

                var freeError = new Quaternion(freeOrientation);

                q0 = flange.Rotation;
                q0 = q0.Conjugate(true);
                // q and -q are the same rotation. Flipping the sign keeps the error on the
                // hemisphere the subtraction expects, so the error stays small.
                if (freeError.Multiply(q0, true).Real <= 0)
                {
                    freeError = freeError.Negate();
                }

                q0 = flange.Rotation;
                rotationError = freeError.Subtract(q0, false);

                return rotationError;
            }

            // rotation around X axis in radians
            RotationMatrix yzFreeOrientation = Workspace.Helpers.GetFreeOrientation(Axis.X, targetRotation, flangeRotation);
            Vector3D xAxis = yzFreeOrientation.X;
            Vector3D z0 = targetRotation.Z;
            rad xRotation = z0.OrientedAngle(yzFreeOrientation.Z, yzFreeOrientation.X);

            if (double.IsNaN(xRotation.Value))
                throw new Alert(AlertTopics.Solving, AlertLevel.Error, "Orientation Error Computing Failed", "Invalid orientation constraint.");

            // Apply orientation freedom to target (and keep post-transform (current) state fixed)
            // ==================================================================================

            // Apply orientation freedom to error about fixed (current) X-axis such that rotational
            // error will be in the range from -PI to PI
            if (xRotation > (rad)Math.PI)
                xRotation -= (rad)(2 * Math.PI);

            UnitizedInterval<rad> xFreedom = targetConstraints.AdditionalFreedom.XRotation;
            // An angle inside the axis' interval rotates the target fully to match the flange about
            // that axis. Out of range, the rotation is clamped to the nearest bound. A locked axis
            // (no interval) leaves the target as it is.
            if (!targetConstraints.AdditionalFreedom.IsXRotationConstrained &&
                !xFreedom.Contains(xRotation, false, false))
            {
                targetRotation = targetRotation.Rotate(
                    new RotationMatrix(xAxis, new Angle(xRotation >= xFreedom.Max
                        ? xFreedom.Max
                        : xFreedom.Min)));
            }
            else if (!targetConstraints.AdditionalFreedom.IsXRotationConstrained)
            {
                targetRotation = targetRotation.Rotate(new RotationMatrix(xAxis, new Angle(xRotation)));
            }

            // rotation around Y axis in radians
            RotationMatrix zxFreeOrientation = Workspace.Helpers.GetFreeOrientation(Axis.Y, targetRotation, flangeRotation);
            Vector3D yAxis = zxFreeOrientation.Y;
            Vector3D x0 = targetRotation.X;
            // Measured from the partly adjusted target toward the flange axes, so the X step above
            // is already included.
            rad yRotation = x0.OrientedAngle(flangeRotation.X, flangeRotation.Y);

            if (double.IsNaN(yRotation.Value))
                throw new Alert(AlertTopics.Solving, AlertLevel.Error, "Orientation Error Computing Failed", "Invalid orientation constraint.");

            // Apply orientation freedom to error about fixed (current) Y-axis such that rotational
            // error will be in the range from -PI to PI
            if (yRotation > (rad)Math.PI)
                yRotation -= (rad)(2 * Math.PI);

            UnitizedInterval<rad> yFreedom = targetConstraints.AdditionalFreedom.YRotation;
            if (!targetConstraints.AdditionalFreedom.IsYRotationConstrained &&
                !yFreedom.Contains(yRotation, false, false))
            {
                targetRotation = targetRotation.Rotate(
                    new RotationMatrix(yAxis, new Angle(yRotation >= yFreedom.Max
                        ? yFreedom.Max
                        : yFreedom.Min)));
            }
            else if (!targetConstraints.AdditionalFreedom.IsYRotationConstrained)
            {
                targetRotation = targetRotation.Rotate(new RotationMatrix(yAxis, new Angle(yRotation)));
            }

            // rotation around Z axis in radians
            RotationMatrix xyFreeOrientation = Workspace.Helpers.GetFreeOrientation(Axis.Z, targetRotation, flangeRotation);
            Vector3D zAxis = xyFreeOrientation.Z;
            Vector3D y0 = targetRotation.Y;
            rad zRotation = y0.OrientedAngle(flangeRotation.Y, flangeRotation.Z);

            if (double.IsNaN(zRotation.Value))
                throw new Alert(AlertTopics.Solving, AlertLevel.Error, "Orientation Error Computing Failed", "Invalid orientation constraint.");

            // Apply orientation freedom to error about fixed (current) Z-axis such that rotational
            // error will be in the range from -PI to PI
            if (zRotation > (rad)Math.PI)
                zRotation -= (rad)(2 * Math.PI);

            UnitizedInterval<rad> zFreedom = targetConstraints.AdditionalFreedom.ZRotation;
            if (!targetConstraints.AdditionalFreedom.IsZRotationConstrained &&
                !zFreedom.Contains(zRotation, false, false))
            {
                targetRotation = targetRotation.Rotate(
                    new RotationMatrix(zAxis, new Angle(zRotation >= zFreedom.Max
                        ? zFreedom.Max
                        : zFreedom.Min)));
            }
            else if (!targetConstraints.AdditionalFreedom.IsZRotationConstrained)
            {
                targetRotation = targetRotation.Rotate(new RotationMatrix(zAxis, new Angle(zRotation)));
            }

            var error = new Quaternion(targetRotation);

            // Keep the error in the accepted range.
            q0 = flange.Rotation;
            q0 = q0.Conjugate(true);
            // Same hemisphere choice as in the single-axis branch.
            if (error.Multiply(q0, true).Real <= 0)
            {
                error = error.Negate();
            }

            // Subtract former error to get new error
            q0 = flange.Rotation;
            // Quaternion difference target minus flange. This is used as the rotation error in the
            // convergence test.
            rotationError = error.Subtract(q0, false); // qFrom * qErr == qTo

            return rotationError;
        }

        /// <summary>Applies the position error.</summary>
        /// <param name="positionError">The position error.the target.</param>
        /// <param name="positionTarget">The target position to compare with.</param>
        /// <param name="positionFlange">The current position.</param>
        /// <param name="targetConstraints">The <see cref="TargetConstraints" /></param>
        /// <returns>The position error with the position constraints.</returns>
        internal Vector3D ApplyPositionError(Vector3D positionError, Vector3D positionTarget, Vector3D positionFlange,TargetConstraints targetConstraints)
        {
            double x = positionError.X;
            double y = positionError.Y;
            double z = positionError.Z;
            
            // The allowed band is target + [Min, Max]. Inside the band the error is zero. Outside
            // it is the signed distance to the nearer edge. For example, target 100, band [-5, 5]
            // and flange 108 give 105 - 108 = -3.
            if (!targetConstraints.AdditionalFreedom.IsXTranslationConstrained)
            {
                var xt = positionTarget.X + targetConstraints.AdditionalFreedom.XTranslation.Min.Value;
                var xb = positionTarget.X + targetConstraints.AdditionalFreedom.XTranslation.Max.Value;
                if (positionFlange.X > xb)
                {
                    x = xb - positionFlange.X;
                }
                else if (positionFlange.X < xt)
                {
                    x = xt - positionFlange.X;
                }
                else
                {
                    x = 0d;
                }
            }

            if (!targetConstraints.AdditionalFreedom.IsYTranslationConstrained)
            {
                var yt = positionTarget.Y + targetConstraints.AdditionalFreedom.YTranslation.Min.Value;
                var yb = positionTarget.Y + targetConstraints.AdditionalFreedom.YTranslation.Max.Value;

                if (positionFlange.Y < yt)
                {
                    y = yt - positionFlange.Y;
                }
                else if (positionFlange.Y > yb)
                {
                    y = yb - positionFlange.Y;
                }
                else
                {
                    y = 0d;
                }
            }

            if (!targetConstraints.AdditionalFreedom.IsZTranslationConstrained)
            {
                var zt = positionTarget.Z + targetConstraints.AdditionalFreedom.ZTranslation.Min.Value;
                var zb = positionTarget.Z + targetConstraints.AdditionalFreedom.ZTranslation.Max.Value;

                if (positionFlange.Z < zt)
                {
                    z = zt - positionFlange.Z;
                }
                else if (positionFlange.Z > zb)
                {
                    z = zb - positionFlange.Z;
                }
                else
                {
                    z = 0d;
                }
            }

            return new Vector3D(x, y, z);
        }
        #endregion

        #region - Detect singularity crossing -


        /// <summary> Detects the singularity crossing. </summary>
        /// <param name="mechanism">The robot kinematic.</param>
        /// <param name="singularityValues">The singularity values.</param>
        /// <param name="solverConstraints">The <see cref="SolverConstraints" />.</param>
        protected void DetectSingularityCrossing(KinematicGraph mechanism,
            double[] singularityValues, SolverConstraints solverConstraints)
        {
            #region - Singularity -

            // Raised on every call, so listeners see one set of singular values per iteration.
            SolverIteration?.Invoke(this, new SolverIterationEventArgs(singularityValues));
            if (mechanism.PositionerType == PositionerType.Prismatic)
            {
                // The last singular value is never checked, because the loop stops one short of
                // it. The index j marks joint j, assuming one singular value per joint in order.
                for (int i = singularityValues.Length - 1, j = 0; j < i; j++)
                {
                    if (singularityValues[j] <= solverConstraints.SingularityDetectionTolerance)
                    {
                        JointSingularityDetected[j] = true;
                    }
                }

                return;
            }

            // Skipped when exactly one active joint is prismatic, unless the positioner is
            // prismatic (handled above).
            if (mechanism.ActiveJoints != null && mechanism.ActiveJoints.LongCount(j => j.Type == JointType.Prismatic) != 1L)
            {
                for (int i = singularityValues.Length - 1, j = 0; j < i; j++)
                {
                    if (singularityValues[j] <= solverConstraints.SingularityDetectionTolerance)
                    {
                        JointSingularityDetected[j] = true;
                    }
                }
            }

            #endregion
        }

        /// <summary> Detects the singular position. </summary>
        /// <param name="mechanism">The robot kinematic.</param>
        /// <param name="singularityValues">The singularity values.</param>
        /// <param name="solverConstraints">The <see cref="SolverConstraints" />.</param>
        /// <returns> A value indicating if singular position is detected.</returns>
        protected bool DetectSingularPosition(KinematicGraph mechanism, double[] singularityValues, SolverConstraints solverConstraints)
        {
            #region - Singularity -

            SolverIteration?.Invoke(this, new SolverIterationEventArgs(singularityValues));
            if (mechanism.PositionerType == PositionerType.Prismatic)
            {
                // Returns false at the first small singular value. True means no singularity was
                // found.
                for (int i = singularityValues.Length - 1, j = 0; j < i; j++)
                {
                    if (singularityValues[j] <= solverConstraints.SingularityDetectionTolerance)
                    {
                        return false;
                    }
                }

                return true;
            }

            if (mechanism.ActiveJoints != null && mechanism.ActiveJoints.LongCount(j => j.Type == JointType.Prismatic) != 1L)
            {
                for (int i = singularityValues.Length - 1, j = 0; j < i; j++)
                {
                    if (singularityValues[j] <= solverConstraints.SingularityDetectionTolerance)
                    {
                        return false;
                    }
                }
            }

            return true;

            #endregion
        }

        #endregion

        /// <summary>
        /// Gets the singularity alert for the given kinematic.
        /// </summary>
        /// <param name="mechanism">The given kinematic.</param>
        /// <returns>The singularity alert.</returns>
        protected Alert GetSingularityAlert(KinematicGraph mechanism)
        {
            // Any joint that was flagged in any iteration produces a single singularity alert. The
            // joint list itself is not passed on.
            Joint[] jointWithSingularityDetected =
                JointSingularityDetected
                    .Select((sD, jointIndex) => new { sD, jointIndex })
                    .Where(o => o.sD)
                    .Select(o => mechanism.Joints[o.jointIndex]).ToArray();

            if (jointWithSingularityDetected.Length != 0)
            {
                return new SingularityAlert((Alert)null);
            }

            return null;
        }

        #region - Instability detection -
        /// <summary> Instability detection. </summary>
        /// <param name="firstJointPosition">The first joint position.</param>
        /// <param name="medianJointPosition">The median joint position.</param>
        /// <param name="lastJointPosition">The last joint position.</param>
        /// <param name="solverConstraints">The <see cref="SolverConstraints" />.</param>
        /// <returns> A value indicating whether an instability has been detected or not.</returns>
        internal bool InstabilityDetection(double[] firstJointPosition, double[] medianJointPosition,
            double[] lastJointPosition, SolverConstraints solverConstraints)
        {
            int[] firstDeltaSign = new int[MechanismJoints.Count];
            int[] lastDeltaSign = new int[MechanismJoints.Count];

            double[] firstDelta = new double[MechanismJoints.Count];
            double[] lastDelta = new double[MechanismJoints.Count];

            double[] firstLastDelta = new double[MechanismJoints.Count];

            bool instabilityDetected = false;

            // Shortest path test
            // if sign(d1[i]/d2[i]) != 1
            bool[] instabilityDetectedDisp = new bool[MechanismJoints.Count];
            // The first step runs from first to median and the second from median to last. A joint
            // whose two steps differ in sign counts as an oscillation. A zero step has sign 0, so
            // a joint that stops moving also differs in sign from a moving one.
            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                // Compute sign
                double firstDetla = medianJointPosition[i] - firstJointPosition[i];
                double lastDeltaValue = lastJointPosition[i] - medianJointPosition[i];
                firstDeltaSign[i] = Math.Sign(firstDetla);
                lastDeltaSign[i] = Math.Sign(lastDeltaValue);
                firstDelta[i] = Math.Abs(firstDetla);
                lastDelta[i] = Math.Abs(lastDeltaValue);
                firstLastDelta[i] =
                    Math.Abs(Math.Abs(lastJointPosition[i]) - Math.Abs(firstJointPosition[i]));
            }
            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                // Marks a joint whose steps are large while it ends near its starting magnitude.
                if ((firstDelta[i] > solverConstraints.MaxErrorDelta || lastDelta[i] > solverConstraints.MaxErrorDelta) &&
                    firstLastDelta[i] < solverConstraints.MaxErrorDelta)
                {
                    instabilityDetectedDisp[i] = true;
                }

                // A single joint that changes sign while swinging back to its starting magnitude is
                // enough to report instability for the whole iteration.
                if (firstDeltaSign[i] != lastDeltaSign[i] && instabilityDetectedDisp[i])
                {
                    instabilityDetected = true;
                }
            }

            return instabilityDetected;
        }
        #endregion

        #region - Convergence detection -
        /// <summary> Checks if the target has been reached. </summary>
        /// <param name="error">The relative error between the end-effector and its target.</param>
        /// <param name="solverConstraints">The <see cref="SolverConstraints" />.</param>
        /// <returns>TRUE if the target has been reached else FALSE.</returns>
        internal bool ConvergenceTest(QuaternionFrame error, SolverConstraints solverConstraints)
        {
            // Classical convergence test
            var eP = error.Position;
            // Every position component and every quaternion component must be within its
            // tolerance. A single component over the limit fails the test.
            foreach (var d in eP.Values)
            {
                if (Math.Abs(d) > solverConstraints.PositionTolerance)
                    return false;
            }

            double[] eO = error.Rotation.Components;
            for (int i = 0; i < eO.Length; i++)
            {
                if (Math.Abs(eO[i]) > solverConstraints.OrientationTolerance)
                    return false;
            }

            return true; // Goal reached
        }
        #endregion

        /// <summary>
        /// Computes the mean error.
        /// </summary>
        /// <param name="currentError">The current error in iteration.</param>
        /// <param name="previousError">The previous error in iteration.</param>
        /// <returns>The mean error in between the current iteration.</returns>
        internal QuaternionFrame ComputeMeanError(QuaternionFrame currentError, QuaternionFrame previousError)
        {
            double[] p = new double[3];
            double[] q = new double[4];

            // Half of the absolute change per component between consecutive errors. For example,
            // position errors 0.4 and 0.1 give 0.15.
            for (int i = 0;
                 i < p.Length;
                 i++)
                p[i] = Math.Abs(
                    (currentError.Position[i] - previousError.Position[i]) / 2d);

            for (int i = 0;
                 i < q.Length;
                 i++)
                q[i] = Math.Abs(
                    (currentError.Rotation.Components[i] - previousError.Rotation.Components[i]) / 2d);

            return new QuaternionFrame(new Vector3D(p), new Quaternion(q), false);
        }
        #endregion

        #region - Joint limitations (non free) -

        /// <summary>Calculates joint maximum delta values.</summary>
        /// <param name="jointValues">Joint values.</param>
        /// <param name="solverConstraints">The solver constraints.</param>
        internal void JointMaxDelta(JointPositions jointValues,
            SolverConstraints solverConstraints)
        {
            int revJCount = 0;
            int prismJCount = 0;

            double[] rangeLengths = jointValues.GetRangeLengths();
            // Each revolute range length counts at most 21 toward the average. This stops one
            // joint with a very wide range from inflating the step bound.
            double unitizeDegree = 21d;

            double maxAngleRevoluteRange = 0d;
            double maxAnglePrismaticRange = 0d;

            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                if (MechanismJoints[i].Type == JointType.Revolute)
                {
                    maxAngleRevoluteRange += rangeLengths[i] <= unitizeDegree ? rangeLengths[i] : unitizeDegree;
                    revJCount++;
                }

                if (MechanismJoints[i].Type == JointType.Prismatic)
                {
                    maxAnglePrismaticRange += rangeLengths[i];
                    prismJCount++;
                }
            }

            // Average capped range divided by MaxAngleRange. For example, revolute ranges 340 and
            // 10 give (21 + 10) / 2 = 15.5, and with MaxAngleRange 10 the result is 1.55. With no
            // joint of a type, its bound stays 0.
            RevoluteJointMaxDelta = revJCount != 0 ? maxAngleRevoluteRange / revJCount / solverConstraints.MaxAngleRange : 0d;
            PrismaticJointMaxDelta = prismJCount != 0 ? maxAnglePrismaticRange / prismJCount / solverConstraints.MaxAngleRange : 0d;
        }

        /// <summary>Calculates joint maximum angle (radian) values.</summary>
        /// <param name="jointValues">Joint values.</param>
        /// <param name="solverConstraints">The <see cref="SolverConstraints" />.</param>
        internal void JointMaxAngle(JointPositions jointValues, SolverConstraints solverConstraints)
        {
            JointMaxChange = new double[MechanismJoints.Count];
            double[] rangeLengths = jointValues.GetRangeLengths();

            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                // Per-joint limit used in ApplyDeltaJointValue. For example, range length 300 with
                // MaxAngleDelta 100 gives 3 per iteration.
                JointMaxChange[i] = rangeLengths[i] / solverConstraints.MaxAngleDelta;
            }
        }

        /// <summary>Joints range limit detection.</summary>
        /// <param name="jointValues">Joint values.</param>
        internal void JointRangeLimitDetection(JointPositions jointValues)
        {
            for (int i = 0; i < MechanismJoints.Count; i++)
            {
                double q = jointValues.Values[i];
                double detectionThreshold = JointRangeLimitDetectionThreshold[i].Value;

                double minLowThreshold = jointValues.Minimum[i] + detectionThreshold;
                double maxLowThreshold = jointValues.Maximum[i] - detectionThreshold;

                // A joint is flagged when it lies within the threshold of either end of its range.
                // For example, minimum -170 with threshold 5 flags any q <= -165. The negated
                // comparisons also flag a NaN value.
                JointRangeLimitDetected[i] = !(q > minLowThreshold) || !(q < maxLowThreshold);
            }
        }

        /// <summary>Joints range limit avoidance.</summary>
        /// <param name="jointValues">Joint values.</param>
        /// <param name="solverConstraints">The <see cref="SolverConstraints" />.</param>
        internal JointPositions JointRangeLimitAvoidance(JointPositions jointValues,SolverConstraints solverConstraints)
        {
            // Returns the positions unchanged.
            return jointValues;
        }

        internal Alert GetJointLimitAlert(KinematicGraph mechanism)
        {
            Joint[] jointWithRangeLimitDetected =
                JointRangeLimitDetected
                    .Select((sD, jointIndex) => new { sD, jointIndex })
                    .Where(o => o.sD)
                    .Select(o => mechanism.Joints[o.jointIndex]).ToArray();

            // The joints are taken from mechanism.Joints by index, which matches MechanismJoints
            // only when all joints are used.
            if (jointWithRangeLimitDetected.Length > 0)
                return new JointLimitAlert(jointWithRangeLimitDetected.ToArray());
            else return null;
        }
        #endregion

        #region - Joint limitations (free) -

        /// <summary>Joints range clamp.</summary>
        /// <param name="jointValues">Joint values.</param>
        /// <param name="mechanismConstraints">Mechanism constraints.</param>
        internal void JointRangeClamp(JointPositions jointValues, MechanismConstraints mechanismConstraints)
        {
            // No joint range change
            if (mechanismConstraints.JointRange == null)
                return;

            // No change when no ranges are given. Otherwise the constraint ranges replace the
            // joints' own ranges on this copy.
            jointValues.SetRanges(mechanismConstraints.JointRange, true);
        }

        #endregion
    }
}
