/*
 * Compares an expected motion result with a computed one, field by field, and reports each
 * mismatch as an Exception with a readable message. Every Validate method follows the same shape:
 * it assigns a fresh error list to its out parameter, fills it with zero or more Exceptions whose
 * message starts with the caller's parentIdentifier, and returns true exactly when that list stays
 * empty. Numeric arrays are compared through AreEqual, which applies an absolute per-element
 * tolerance using MathNet's Precision.AlmostEqual. Identities and references are compared by alias
 * text. The Exceptions built here are returned in the lists rather than thrown, so callers can run
 * several validators and merge their error lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENDALOR.Alerts;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Units.Length;
using RENDALOR.Units.Time;

using MathNet.Numerics;

namespace RENDALOR.Motion.Validation
{
    /// <summary>
    /// Holds no state between calls, so the helpers can be called in any order and combined freely.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Passes when both lists contain the same set of alert types, however many instances of
        /// each type appear and in whatever order. For example, expected [A, A, B] against
        /// resulting [B, A] passes. Expected [A] against resulting [A, C] fails because C was not
        /// expected, and the error then reads "expecting A but found A, C".
        /// </summary>
        public static bool ValidateAlerts(string parentIdentifier, List<Alert> expectedAlerts, List<Alert> resultingAlerts, out List<Exception> errors)
        {
            // The 'alert type(s)' matter, not the instances
            var expectedAlertTypes = expectedAlerts.Select(n => n.GetType()).Distinct().ToList();
            var resultingAlertTypes = resultingAlerts.Select(n => n.GetType()).Distinct().ToList();

            // Starts as passing and is cleared if any type is missing from either side; the two
            // loops below together form a symmetric set difference.
            var passingCondition = true;
            // An expected type with no matching resulting type fails the check, e.g. B expected
            // but only A raised.
            foreach (var alertType in expectedAlertTypes.Where(n => !resultingAlertTypes.Any(n2 => n2 == n)))
            {
                passingCondition = false;
            }
            // A resulting type that was not expected also fails, so extra alerts count as much as
            // missing ones.
            foreach (var alertType in resultingAlertTypes.Where(n => !expectedAlertTypes.Any(n2 => n2 == n)))
            {
                passingCondition = false;
            }

            // Names come from Type.Name, without the namespace, so two alert types with the same
            // short name print alike even though the checks above treat them as different types.
            var expectedAlertsText = string.Join(", ", expectedAlertTypes.Select(n => n.Name));
            var resultingAlertsText = string.Join(", ", resultingAlertTypes.Select(n => n.Name));

            // At most one Exception is added in this method, summarising the whole mismatch.
            errors = new List<Exception>();
            if (!passingCondition)
            {
                // The wording is chosen from the raw list counts rather than the distinct type
                // lists; when both sides are non-empty, the general "expecting ... but found ..."
                // message is used.
                if (expectedAlerts.Count > 0 && resultingAlerts.Count == 0)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expecting {expectedAlertsText} but none was found."));
                }
                else if (expectedAlerts.Count == 0 && resultingAlerts.Count > 0)
                {
                    var resultingAlertsString = string.Join(", ", resultingAlertTypes.Select(n => n.Name));
                    errors.Add(new Exception($"{parentIdentifier}, no notifications expected but found {resultingAlertsString}."));
                }
                else
                {
                    errors.Add(new Exception($"{parentIdentifier}, expecting {expectedAlertsText} but found {resultingAlertsText}."));
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Null is a valid expectation here. An expected null passes only if the result is also
        /// null, and a non-null expectation fails against a null result. When both exist, their
        /// Values are compared element by element by AreEqual, so a different joint count fails as
        /// well as any value outside tolerance.
        /// </summary>
        public static bool ValidateJointPositions(string parentIdentifier, JointPositions expectedJointPositions, JointPositions resultingJointPositions, double tolerance, out List<Exception> errors)
        {
            errors = new List<Exception>();
            // The null cases are settled here, before AreEqual is reached, because AreEqual
            // returns false whenever either array is null, even when both are.
            if (expectedJointPositions == null)
            {
                if (resultingJointPositions != null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected null joint positions but found {String.Join(", ", resultingJointPositions.Values)}."));
                }
            }
            else
            {
                if (resultingJointPositions == null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected joint positions of {String.Join(", ", expectedJointPositions.Values)} but found null joint positions."));
                }
                else if (!AreEqual(expectedJointPositions.Values, resultingJointPositions.Values, tolerance))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected joint positions of {String.Join(", ", expectedJointPositions.Values)} but found {String.Join(", ", resultingJointPositions.Values)}."));
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Applies the same null and tolerance rules as ValidateJointPositions to the speed values.
        /// </summary>
        public static bool ValidateJointSpeeds(string parentIdentifier, JointSpeeds expectedJointSpeeds, JointSpeeds resultingJointSpeeds, double tolerance, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedJointSpeeds == null)
            {
                if (resultingJointSpeeds != null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected null joint speeds but found {String.Join(", ", resultingJointSpeeds.Values)}."));
                }
            }
            else
            {
                if (resultingJointSpeeds == null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected joint speeds of {String.Join(", ", expectedJointSpeeds.Values)} but found null joint speeds."));
                }
                else if (!AreEqual(expectedJointSpeeds.Values, resultingJointSpeeds.Values, tolerance))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected joint speeds of {String.Join(", ", expectedJointSpeeds.Values)} but found {String.Join(", ", resultingJointSpeeds.Values)}."));
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Applies the same null and tolerance rules as ValidateJointPositions to the acceleration
        /// values.
        /// </summary>
        public static bool ValidateJointAccelerations(string parentIdentifier, JointAccelerations expectedJointAccelerations, JointAccelerations resultingJointAccelerations, double tolerance, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedJointAccelerations == null)
            {
                if (resultingJointAccelerations != null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected null joint accelerations but found {String.Join(", ", resultingJointAccelerations.Values)}."));
                }
            }
            else
            {
                if (resultingJointAccelerations == null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected joint accelerations of {String.Join(", ", expectedJointAccelerations.Values)} but found null joint accelerations."));
                }
                else if (!AreEqual(expectedJointAccelerations.Values, resultingJointAccelerations.Values, tolerance))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected joint accelerations of {String.Join(", ", expectedJointAccelerations.Values)} but found {String.Join(", ", resultingJointAccelerations.Values)}."));
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Checks position and rotation separately, each with its own tolerance. Position values
        /// are compared against positionTolerance.Value, and the rotation's array form against the
        /// plain rotationTolerance. Both comparisons use AreEqual's absolute per-element rule.
        /// </summary>
        public static bool ValidateMatrixFrame(string parentIdentifier, MatrixFrame expectedMatrixFrame, MatrixFrame resultingMatrixFrame, m positionTolerance, double rotationTolerance, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedMatrixFrame == null)
            {
                if (resultingMatrixFrame != null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected null frame but found {String.Join(", ", resultingMatrixFrame.Position.Values.ToArray())} {String.Join(", ", resultingMatrixFrame.Rotation.ToArray())}."));
                }
            }
            else
            {
                if (resultingMatrixFrame == null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected frame of {String.Join(", ", expectedMatrixFrame.Position.Values.ToArray())} {String.Join(", ", expectedMatrixFrame.Rotation.ToArray())} but found null frame."));
                }
                else
                {
                    // Both checks run even when the first one fails, so a single call can add two
                    // Exceptions and the caller sees every mismatch at once.
                    if (!AreEqual(expectedMatrixFrame.Position.Values.ToArray(), resultingMatrixFrame.Position.Values.ToArray(), positionTolerance.Value))
                    {
                        errors.Add(new Exception($"{parentIdentifier}, expected position of {String.Join(", ", expectedMatrixFrame.Position.Values.ToArray())} but found {String.Join(", ", resultingMatrixFrame.Position.Values.ToArray())}."));
                    }
                    if (!AreEqual(expectedMatrixFrame.Rotation.ToArray(), resultingMatrixFrame.Rotation.ToArray(), rotationTolerance))
                    {
                        errors.Add(new Exception($"{parentIdentifier}, expected rotation of {String.Join(", ", expectedMatrixFrame.Rotation.ToArray())} but found {String.Join(", ", resultingMatrixFrame.Rotation.ToArray())}."));
                    }
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Mirrors ValidateMatrixFrame, except that the rotation is compared through the
        /// quaternion's Components, element by element, against rotationTolerance.
        /// </summary>
        public static bool ValidateQuaternionFrame(string parentIdentifier, QuaternionFrame expectedQuaternionFrame, QuaternionFrame resultingQuaternionFrame, m positionTolerance, double rotationTolerance, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedQuaternionFrame == null)
            {
                if (resultingQuaternionFrame != null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected null frame but found {String.Join(", ", resultingQuaternionFrame.Position.Values.ToArray())} {String.Join(", ", resultingQuaternionFrame.Rotation.Components)}."));
                }
            }
            else
            {
                if (resultingQuaternionFrame == null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected frame of {String.Join(", ", expectedQuaternionFrame.Position.Values.ToArray())} {String.Join(", ", expectedQuaternionFrame.Rotation.Components)} but found null frame."));
                }
                else
                {
                    if (!AreEqual(expectedQuaternionFrame.Position.Values.ToArray(), resultingQuaternionFrame.Position.Values.ToArray(), positionTolerance.Value))
                    {
                        errors.Add(new Exception($"{parentIdentifier}, expected position of {String.Join(", ", expectedQuaternionFrame.Position.Values.ToArray())} but found {String.Join(", ", resultingQuaternionFrame.Position.Values.ToArray())}."));
                    }

                    var expectedRotation = expectedQuaternionFrame.Rotation;
                    var resultingRotation = resultingQuaternionFrame.Rotation;
                    if (!AreEqual(expectedRotation.Components, resultingRotation.Components, rotationTolerance))
                    {
                        errors.Add(new Exception($"{parentIdentifier}, expected rotation of {String.Join(", ", expectedQuaternionFrame.Rotation.Components)} but found {String.Join(", ", resultingQuaternionFrame.Rotation.Components)}."));
                    }
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Unlike the other validators that take objects, this one has no null branch; the result
        /// depends on MotionSpace's own Equals, called on expectedSpace.
        /// </summary>
        public static bool ValidateSpace(string parentIdentifier, MotionSpace expectedSpace, MotionSpace resultingSpace, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (!expectedSpace.Equals(resultingSpace))
            {
                errors.Add(new Exception($"{parentIdentifier}, expected space of {expectedSpace} but found {resultingSpace}."));
            }

            return errors.Count == 0;
        }

        /// <summary>
        /// A Reference is judged only by the Alias of its Identity, and any other data it carries
        /// is ignored. string.Equals is an ordinal, case-sensitive comparison, so aliases that
        /// differ only in letter case fail.
        /// </summary>
        public static bool ValidateReference(string parentIdentifier, Reference expectedReference, Reference resultingReference, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedReference == null)
            {
                if (resultingReference != null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected null reference but found {resultingReference.Identity.Alias}."));
                }
            }
            else
            {
                if (resultingReference == null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected reference of {expectedReference.Identity.Alias} but found null."));
                }
                else
                {
                    if (!expectedReference.Identity.Alias.Equals(resultingReference.Identity.Alias))
                    {
                        errors.Add(new Exception($"{parentIdentifier}, expected reference of {expectedReference.Identity.Alias} but found {resultingReference.Identity.Alias}."));
                    }
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Applies the same null rules and ordinal alias comparison as ValidateReference, directly
        /// to the identifiers.
        /// </summary>
        public static bool ValidateIdentity(string parentIdentifier, Identifier expectedIdentity, Identifier resultingIdentity, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedIdentity == null)
            {
                if (resultingIdentity != null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected null identity but found {resultingIdentity.Alias}."));
                }
            }
            else
            {
                if (resultingIdentity == null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected identity of {expectedIdentity.Alias} but found null."));
                }
                else
                {
                    if (!expectedIdentity.Alias.Equals(resultingIdentity.Alias))
                    {
                        errors.Add(new Exception($"{parentIdentifier}, expected identity of {expectedIdentity.Alias} but found {resultingIdentity.Alias}."));
                    }
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// The tolerance is itself a duration, and its Value is the absolute difference allowed
        /// between the two duration Values.
        /// </summary>
        public static bool ValidateDuration(string parentIdentifier, s expectedDuration, s resultingDuration, s tolerance, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedDuration.Equals(Double.NaN))
            {
                if (!resultingDuration.Equals(Double.NaN))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected NaN duration but found {resultingDuration.Value}."));
                }
            }
            else
            {
                if (resultingDuration.Equals(Double.NaN))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected duration of {expectedDuration.Value} but found NaN."));
                }
                else if (!Precision.AlmostEqual(expectedDuration.Value, resultingDuration.Value, tolerance.Value))
                {
                    // The reported offset is expected minus resulting, so a positive number means
                    // the result came out shorter; for example, expected 2.0 and found 1.5 reports
                    // 0.5.
                    errors.Add(new Exception($"{parentIdentifier}, duration out by {expectedDuration.Value - resultingDuration.Value}, expected duration of {expectedDuration.Value} but found {resultingDuration.Value}."));
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// NaN is accepted as a real expected value. double.Equals, unlike ==, treats NaN as equal
        /// to NaN, so an expected NaN passes only when the result is NaN too. Otherwise the two
        /// numbers must lie within the absolute tolerance: expected 1.0 and found 1.0004 with
        /// tolerance 0.001 passes.
        /// </summary>
        public static bool ValidateValue(string parentIdentifier, double expectedValue, double resultingValue, double tolerance, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedValue.Equals(Double.NaN))
            {
                if (!resultingValue.Equals(Double.NaN))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected NaN but found {resultingValue}."));
                }
            }
            else
            {
                if (resultingValue.Equals(Double.NaN))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected value of {expectedValue} but found NaN."));
                }
                else if (!Precision.AlmostEqual(expectedValue, resultingValue, tolerance))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected value of {expectedValue} but found {resultingValue}."));
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Indices are matched exactly; no tolerance parameter is taken.
        /// </summary>
        public static bool ValidateIndex(string parentIdentifier, int expectedIndex, int resultingIndex, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedIndex.Equals(Double.NaN))
            {
                if (!resultingIndex.Equals(Double.NaN))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected NaN but found {resultingIndex}."));
                }
            }
            else
            {
                if (resultingIndex.Equals(Double.NaN))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected index of {resultingIndex} but found NaN."));
                }
                else if (!expectedIndex.Equals(resultingIndex))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected index of {expectedIndex} but found {resultingIndex}."));
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Follows the same null rules as the joint validators. Two non-null arrays must have the
        /// same length, and each pair of elements must agree within tolerance.
        /// </summary>
        public static bool ValidateArray(string parentIdentifier, double[] expectedValues, double[] resultingValues, double tolerance, out List<Exception> errors)
        {
            errors = new List<Exception>();
            if (expectedValues == null)
            {
                if (resultingValues != null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected null but found {String.Join(", ", resultingValues)}."));
                }
            }
            else
            {
                if (resultingValues == null)
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected values of {String.Join(", ", expectedValues)} but found null."));
                }
                else if (!AreEqual(expectedValues, resultingValues, tolerance))
                {
                    errors.Add(new Exception($"{parentIdentifier}, expected values of {String.Join(", ", expectedValues)} but found {String.Join(", ", resultingValues)}."));
                }
            }
            return (errors.Count == 0);
        }

        /// <summary>
        /// Returns false if either array is null, including when both are, so callers that accept
        /// null as an expectation must check for null first. Otherwise the lengths must match and
        /// every pair must be within the absolute tolerance. For example, [1.0, 2.0] against
        /// [1.0005, 2.0] with tolerance 0.001 is true, but against [1.0] it is false on length
        /// alone. Two empty arrays compare as equal.
        /// </summary>
        public static bool AreEqual(double[] first, double[] second, double tolerance)
        {
            if (first != null && second != null)
            {
                if (first.Length != second.Length)
                {
                    return false;
                }
                // The shared index i relies on the length check above, which guarantees both
                // arrays hold the same number of elements.
                for (int i = 0; i < first.Length; ++i)
                {
                    // Stops at the first element outside tolerance, so later elements are not
                    // examined.
                    if (!Precision.AlmostEqual(first[i], second[i], tolerance))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
