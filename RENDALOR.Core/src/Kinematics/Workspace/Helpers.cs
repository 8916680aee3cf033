/*
 * Builds the inputs and checks used for workspace analysis of a mechanism.
 * ComputeMechanismJointConfigurations samples each moving joint's range with
 * ComputeIndividualJointConfigurationValues and combines the samples with CartesianProduct; joints
 * that do not move keep a neutral value. GetFreeOrientation builds a rotation that keeps one axis
 * of a target orientation and takes the other two from a flange rotation. DetectCollision places
 * every segment with forward solver results and tests links that are not near each other, and
 * optional environment parts, for approximate intersection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENDALOR.Alerts;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Motion;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Parts;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Angle;

namespace RENDALOR.Kinematics.Workspace
{
    /// <summary>
    /// Various algorithms for determining the workspace of a mechanism
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Returns the cartesian product of a collection
        /// </summary>
        /// <typeparam name="T">Object of the collection</typeparam>
        /// <param name="combinations">The input collection </param>
        /// <returns>The cartesian product of an input collection</returns>
        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(IEnumerable<IEnumerable<T>> combinations)
        {
            // The seed is one empty sequence, so the first aggregation step yields one-element
            // sequences. An empty input therefore gives one empty combination, not zero
            // combinations.
            IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };

            // Each step appends every item of the next sequence to every prefix built so far, so
            // {{1,2},{a,b}} yields (1,a),(1,b),(2,a),(2,b). If any inner sequence is empty, the
            // result is empty. The result is lazy and re-enumerates the inner sequences when read.
            return combinations.Aggregate(emptyProduct, (accumulator, sequence) => accumulator.SelectMany(accseq => sequence, (accseq, item) => accseq.Concat(new[] { item })));
        }

        /// <summary>
        /// Compute a new rotation that stays constant according to the free rotation axis given a target orientation 
        /// </summary>
        /// <param name="axis">Free rotation axis</param>
        /// <param name="targetRotation">Target Orientation</param>
        /// <param name="flangeRotation">IK solution with center of wrist at waist</param>
        /// <returns>The new rotation matrix based on the free rotation</returns> 
        public static RotationMatrix GetFreeOrientation(Axis axis, RotationMatrix targetRotation, RotationMatrix flangeRotation)
        {
            // nX starts as the world X axis so that the default branch returns the identity basis.
            Vector3D nX, nY, nZ;
            nX = Vector3D.XAxis;

            switch (axis)
            {
                case Axis.X:
                    nX = targetRotation.X;

                    // The flange axis whose dot product with the kept target axis has the smaller
                    // magnitude is more nearly perpendicular to it. It is used for the cross
                    // product so the new axis is not close to zero length.
                    if (Math.Abs(Vector3D.DotProduct(flangeRotation.Z, targetRotation.X)) <
                        Math.Abs(Vector3D.DotProduct(targetRotation.X, flangeRotation.Y)))
                    {
                        nY = Vector3D.CrossProduct(flangeRotation.Z, targetRotation.X);
                        // The third axis comes from the cyclic order X×Y=Z, Y×Z=X, Z×X=Y, so every
                        // branch builds a right-handed basis around the kept axis.
                        nZ = Vector3D.CrossProduct(in nX, in nY);
                    }
                    else
                    {
                        nZ = Vector3D.CrossProduct(targetRotation.X, flangeRotation.Y);
                        nY = Vector3D.CrossProduct(in nZ, in nX);
                    }

                    break;

                case Axis.Y:
                    nY = targetRotation.Y;

                    if (Math.Abs(Vector3D.DotProduct(targetRotation.Y, flangeRotation.Z)) <
                        Math.Abs(Vector3D.DotProduct(flangeRotation.X, targetRotation.Y)))
                    {
                        nX = Vector3D.CrossProduct(targetRotation.Y, flangeRotation.Z);
                        nZ = Vector3D.CrossProduct(in nX, in nY);
                    }
                    else
                    {
                        nZ = Vector3D.CrossProduct(flangeRotation.X, targetRotation.Y);
                        nX = Vector3D.CrossProduct(in nY, in nZ);
                    }

                    break;

                case Axis.Z:
                    nZ = targetRotation.Z;

                    if (Math.Abs(Vector3D.DotProduct(flangeRotation.Y, targetRotation.Z)) <
                        Math.Abs(Vector3D.DotProduct(targetRotation.Z, flangeRotation.X)))
                    {
                        nX = Vector3D.CrossProduct(flangeRotation.Y, targetRotation.Z);
                        nY = Vector3D.CrossProduct(in nZ, in nX);
                    }
                    else
                    {
                        nY = Vector3D.CrossProduct(targetRotation.Z, flangeRotation.X);
                        nX = Vector3D.CrossProduct(in nY, in nZ);
                    }

                    break;

                // Any other axis value gives the identity rotation, ignoring both inputs.
                default:
                    nY = Vector3D.YAxis;
                    nZ = Vector3D.ZAxis;
                    break;
            }


            return new RotationMatrix(in nX, in nY, in nZ, true);
        }

        /// <summary>
        /// Compute the mechanism's possible joint configurations
        /// </summary>
        /// <param name="kinematicGraph">The kinematic graph</param>
        /// <param name="configurationConstraints">The configuration constraints corrsponding to movable joints</param>
        /// <param name="mechanismConstraints">ROM corresponding to movable joints</param>
        /// <param name="neutralJointPositionsOverride">Neutral joint positions configuration</param>
        /// <returns>A collection of joint position configurations</returns>
        /// <exception cref="ArgumentInvalidAlert">Throws exception when the moving joints do not match the active joints</exception>
        public static double[][] ComputeMechanismJointConfigurations(KinematicGraph kinematicGraph, ConfigurationConstraints configurationConstraints, MechanismConstraints mechanismConstraints = null, JointPositions neutralJointPositionsOverride = null)
        {
            // MovingJoints, ActiveJoints, the optional JointRange and the neutral values are all
            // indexed by the same active-joint index, so the counts must agree.
            if (configurationConstraints.MovingJoints.Length != kinematicGraph.ActiveJoints.Count)
            {
                throw new ArgumentInvalidAlert("Workspace Analysis Failed", "Moving joint number.");
            }

            JointPositions neutralConfiguration = neutralJointPositionsOverride ?? new JointPositions(kinematicGraph.ActiveJoints, null, true);


            // There is one array of sampled values per moving joint, filled in active-joint order.
            double[][] JointConfigurations = new double[configurationConstraints.MovingJoints.Where(a => a).Count()][];

            int jointUpdateCounter = 0;
            for (int movingJointNumber = 0; movingJointNumber < kinematicGraph.ActiveJoints.Count; movingJointNumber++)
            {
                if (configurationConstraints.MovingJoints[movingJointNumber])
                {
                    // Without mechanism constraints, the joint's own position range is used
                    // instead.
                    IInterval initialRange = mechanismConstraints == null ? null : mechanismConstraints.JointRange[movingJointNumber];

                    // Every moving joint uses the same ConfigurationStep, raised to at least 3 in
                    // the callee.
                    JointConfigurations[jointUpdateCounter] = ComputeIndividualJointConfigurationValues(kinematicGraph.ActiveJoints[movingJointNumber], configurationConstraints.ConfigurationStep, configurationConstraints.ClampRevoluteJoint, initialRange);

                    jointUpdateCounter++;
                }
            }

            // The row count is the product of the per-joint sample counts. For example, two moving
            // joints with step 5 give 25 rows. With no moving joints, there is one row holding
            // only neutral values.
            List<IEnumerable<double>> combinationValues = CartesianProduct(JointConfigurations).ToList();

            double[][] allJointConfigurations = new double[combinationValues.Count()][];

            for (int rowConfigurationStep = 0; rowConfigurationStep < allJointConfigurations.Length; rowConfigurationStep++)
            {
                double[] historyAllJointConfigurations = combinationValues[rowConfigurationStep].ToArray();

                // k walks through the combination and advances only on moving joints, matching the
                // order in which the samples were added above.
                int k = 0;

                double[] rowJointConfiguration = new double[kinematicGraph.ActiveJoints.Count];

                for (int j = 0; j < kinematicGraph.ActiveJoints.Count; j++)
                {
                    if (configurationConstraints.MovingJoints[j] == false)
                    {
                        // Joints that do not move keep their neutral value in every row.
                        rowJointConfiguration[j] = neutralConfiguration.Values[j];
                    }
                    else
                    {
                        rowJointConfiguration[j] = historyAllJointConfigurations[k];

                        k++;
                    }
                }

                allJointConfigurations[rowConfigurationStep] = rowJointConfiguration;
            }

            return allJointConfigurations;
        }

        /// <summary>
        /// Compute individual joint configuration
        /// </summary>
        /// <param name="joint">The object's joint</param>
        /// <param name="configurationStep">The number of division of the joint's motion range</param>
        /// <param name="clampRevoluteJoint">Clamp the range of the revolute joint</param>
        /// <param name="rangeOverride">The ROM</param>
        /// <returns>An array of the joint configuration</returns>
        public static double[] ComputeIndividualJointConfigurationValues(Joint joint, int configurationStep, bool clampRevoluteJoint = true, IInterval rangeOverride = null)
        {
            // An explicit range takes precedence over the joint's measured range.
            IInterval jointRange = rangeOverride ?? ((IMeasurement)joint.Position).Range;

            double interval, minRangeValue, maxRangeValue;
            interval = jointRange.Length.Value;
            minRangeValue = jointRange.Min.Value;
            maxRangeValue = jointRange.Max.Value;

            // A revolute joint whose range spans a full turn or more is resampled over exactly
            // -180° to 180° in radians. With 3 samples this gives -π, 0 and π, where the two ends
            // are the same pose.
            if (clampRevoluteJoint && joint.Type == JointType.Revolute && interval >= ((rad)(deg)360d).Value)
            {
                interval = ((rad)(deg)360d).Value;
                minRangeValue = -((rad)(deg)180d).Value;
                maxRangeValue = ((rad)(deg)180d).Value;
            }

            // At least three samples guarantee both ends and a midpoint, and keep the divisor
            // below from being zero.
            if (configurationStep < 3)
            {
                configurationStep = 3;
            }

            double[] resultJointConfig = new double[configurationStep];

            // For example, the range [0, 2] with 5 samples gives a step of 0.5 and the values 0,
            // 0.5, 1, 1.5, 2.
            double jointIncrementStep = interval / (configurationStep - 1);

            for (int i = 0; i < configurationStep; i++)
            {
                double resultJointConfigItr = minRangeValue + i * jointIncrementStep;

                // This caps a last value that floating-point accumulation pushes slightly past the
                // maximum.
                if (resultJointConfigItr > maxRangeValue)
                {
                    resultJointConfigItr = maxRangeValue;

                }

                resultJointConfig[i] = resultJointConfigItr;
            }

            return resultJointConfig;
        }


        /// <summary>
        /// Check if the object intersects with other objects
        /// </summary>
        /// <param name="forwardSolverResults">The joint pose of the mechanism</param>
        /// <param name="kinematicGraph">The kinematic graph</param>
        /// <param name="environment">The list of stationary objects in the environment</param>
        /// <param name="baseLocation">The desired pose relative to the base location of the joint pose</param>
        /// <returns>A boolean stating if there is a collision or not</returns>
        public static bool DetectCollision(ForwardSolverResults forwardSolverResults, KinematicGraph kinematicGraph, List<Part> environment = null, MatrixFrame baseLocation = null)
        {
            bool collisionDetected = false;

            Dictionary<Part, MatrixFrame> objectGraphFrames = new Dictionary<Part, MatrixFrame>();

            // Each segment's frame comes from the forward solver results, keyed by part. Adding a
            // duplicate part throws.
            foreach (var vertex in kinematicGraph.Creator.Segments)
            {
                var resQ = kinematicGraph.LocationFromForwardSolver(vertex, forwardSolverResults);

                if (baseLocation != null)
                {
                    // With a base location, each frame is expressed relative to the graph's base
                    // and then placed at the given base location. This moves the whole mechanism
                    // rigidly.
                    resQ = baseLocation.Multiply(resQ.RelativeTo(kinematicGraph.BaseLocation));
                }

                objectGraphFrames.Add(vertex, resQ);
            }

            // check for collision among robot links with position offset
            for (int k = 0; k < objectGraphFrames.Keys.Count; k++)
            {
                var currentObject = objectGraphFrames.Keys.ElementAt(k);

                List<Part> colObj = new List<Part>();

                // Parts up to two positions before and after the current one in key order are
                // excluded. Links that close in the chain are never tested against each other.
                if (k > 0)
                {
                    colObj.Add(objectGraphFrames.Keys.ElementAt(k - 1));

                    if (k > 1)
                    {
                        colObj.Add(objectGraphFrames.Keys.ElementAt(k - 2));
                    }
                }

                if (k < (objectGraphFrames.Keys.Count - 1))
                {
                    colObj.Add(objectGraphFrames.Keys.ElementAt(k + 1));

                    if (k < objectGraphFrames.Keys.Count - 2)
                    {
                        colObj.Add(objectGraphFrames.Keys.ElementAt(k + 2));
                    }
                }

                List<Part> objectGraphExceptCol = new List<Part>() { currentObject };

                objectGraphExceptCol.AddRange(colObj);

                var otherParts = objectGraphFrames.Keys.Except(objectGraphExceptCol);

                var objectAFrame = objectGraphFrames[currentObject];

                // EnsureAllTrees is called on both bodies before every ApproximateIntersects call.
                currentObject.Body.EnsureAllTrees();

                foreach (var otherObject in otherParts)
                {
                    // The other part's frame is expressed relative to the current part's frame, so
                    // the test runs in the current part's local frame.
                    var objectBFrame = objectGraphFrames[otherObject].RelativeTo(objectAFrame);

                    otherObject.Body.EnsureAllTrees();


                    // The first intersection found ends the inner loop, and the flag then ends the
                    // outer loop.
                    if (! currentObject.Body.ApproximateIntersects(otherObject.Body, objectBFrame))
                    {
                    }
                    else
                    {
                        collisionDetected = true;
                        break;
                    }
                }

                if (collisionDetected)
                {
                    break;
                }
                else if (environment != null)
                {
                    // Environment parts are placed at their own world location. The base location
                    // override is not applied to them.
                    foreach (var partEnvironment in environment)
                    {
                        partEnvironment.Body.EnsureAllTrees();
                        var objectBEnvironmentFrame = partEnvironment.LocationInWorld().RelativeTo(objectAFrame);
                        if (!currentObject.Body.ApproximateIntersects(partEnvironment.Body, objectBEnvironmentFrame))
                        {
                        }
                        else
                        {
                            collisionDetected = true;
                            break;
                        }
                    }

                    if (collisionDetected)
                    {
                        break;
                    }
                }
            }

            // The result is false when there are no segments or no pair intersects.
            return collisionDetected;
        }
    }
}
