using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Numerics;
using RENDALOR.Numerics.Expressions;
using RENDALOR.Units;
using MathNet.Numerics;

namespace RENDALOR.Logic
{
    /// <summary>
    /// Compares two expressions by a <see cref="LogicalRelationship"/>.
    /// </summary>
    [DataContract]
    public class Comparator : Evaluable, IVariableExpression
    {

        /// <summary>
        /// The <see cref="LogicalRelationship"/> by which <see cref="A"/> is compared to <see cref="B"/>.
        /// </summary>
        [DataMember] public LogicalRelationship LogicalRelationship { get; set; }

        /// <summary>
        /// Group A is the Left Side, the value to be tested.
        /// </summary>
        [DataMember] public Expression A { get; set; }

        /// <summary>
        /// Group B is the Right Side, generally an absolute value.
        /// </summary>
        [DataMember] public Expression B { get; set; }


        /// <summary>
        /// Describes the comparison.
        /// </summary>
        public override string ToString() => $"({A}) is {this.LogicalRelationship.Description()} ({B})";

        /// <summary>
        /// Sets the test value (<see cref="A"/>) of the comparison.
        /// </summary>
        /// <param name="testValue">The testing value</param>
        /// <returns>this <see cref="Comparator"/></returns>
        public Comparator SetTestValue(double testValue)
        {
            // Replaces any previous expression in A with a constant, so variables assigned into A
            // before this call are discarded.
            this.A = new Number(testValue);
            return this;
        }

        /// <summary>
        /// Sets the base value (<see cref="B"/>) of the comparison.
        /// </summary>
        /// <param name="baseValue">The base value</param>
        /// <returns>this <see cref="Comparator"/></returns>
        public Comparator SetBaseValue(double baseValue)
        {
            // Replaces any previous expression in B with a constant; the returned instance allows
            // chaining with SetTestValue.
            this.B = new Number(baseValue);
            return this;
        }

        /// <inheritdoc/>
        public virtual bool AssignVariableValue(string symbol, double value) => this.A.AssignVariableValue(symbol, value) | this.B.AssignVariableValue(symbol, value);

        /// <inheritdoc/>
        public virtual bool AssignVariableValue(string symbol, IUnitizedValue value) => this.A.AssignVariableValue(symbol, value) | this.B.AssignVariableValue(symbol, value);

        /// <inheritdoc/>
        public virtual bool AssignVariableValue(string symbol, Number value) => this.A.AssignVariableValue(symbol, value) | this.B.AssignVariableValue(symbol, value);


        /// <summary>
        /// Evaluates two values, comparing them by the specified logical relationship.
        /// </summary>
        /// <param name="testValue">The value to be tested</param>
        /// <param name="baseValue">The value to compare against</param>
        /// <param name="logicalRelationship">The <see cref="LogicalRelationship"/> to evaluate</param>
        /// <returns>Whether <paramref name="testValue"/> stands in the given relationship to <paramref name="baseValue"/>.</returns>
        internal static bool Evaluate(IUnitizedValue testValue, IUnitizedValue baseValue, LogicalRelationship logicalRelationship)
        {
            // Ordering cases compare values converted to system units, so 1 km and 1000 m rank
            // alike; equality cases defer to the value's own Equals instead.
            switch (logicalRelationship)
            {
                case LogicalRelationship.LessThanOrEqual:
                    return testValue.InSystemUnits() <= baseValue.InSystemUnits();
                case LogicalRelationship.NotEqual:
                    // Defined as the exact negation of Equal, so the two always disagree for the
                    // same pair.
                    return !(testValue.Equals(baseValue));
                case LogicalRelationship.GreaterThan:
                    return testValue.InSystemUnits() > baseValue.InSystemUnits();
                case LogicalRelationship.Equal:
                    return testValue.Equals(baseValue);
                case LogicalRelationship.GreaterThanOrEqual:
                    return testValue.InSystemUnits() >= baseValue.InSystemUnits();
                case LogicalRelationship.LessThan:
                    return testValue.InSystemUnits() < baseValue.InSystemUnits();
                // A relationship outside the listed cases never holds, so an unset or unknown
                // value makes the comparison false rather than throwing.
                default:
                    return false;
            }
        }

        /// <inheritdoc cref="Evaluate(RENDALOR.Units.IUnitizedValue,RENDALOR.Units.IUnitizedValue,RENDALOR.Logic.LogicalRelationship)"/>
        internal bool Evaluate(IUnitizedValue testValue, IUnitizedValue baseValue)
        {
            return Evaluate(testValue, baseValue, this.LogicalRelationship);
        }

        /// <summary>
        /// Compares <paramref name="testValue"/> with the evaluated <see cref="B"/>.
        /// </summary>
        internal bool Evaluate(IUnitizedValue testValue)
        {
            // The result of evaluating B is cast directly, so it must be an IUnitizedValue or the
            // cast throws.
            return Evaluate(testValue, (IUnitizedValue) B.Evaluate(), this.LogicalRelationship);
        }

        /// <inheritdoc cref="Evaluate(RENDALOR.Units.IUnitizedValue,RENDALOR.Units.IUnitizedValue,RENDALOR.Logic.LogicalRelationship)"/>
        internal static bool Evaluate(double testValue, double baseValue, LogicalRelationship logicalRelationship)
        {
            // Plain doubles are wrapped as Absolute.abs values so they reach the same unit-aware
            // comparison as unitized inputs.
            return Evaluate((IUnitizedValue) (RENDALOR.Units.Absolute.abs) testValue, (IUnitizedValue) (RENDALOR.Units.Absolute.abs) baseValue, logicalRelationship);
        }

        /// <inheritdoc cref="Evaluate(double,double,RENDALOR.Logic.LogicalRelationship)"/>
        internal bool Evaluate(double testValue, double baseValue)
        {
            return Evaluate(testValue, baseValue, this.LogicalRelationship);
        }

        /// <summary>
        /// Compares <paramref name="testValue"/> with the evaluated <see cref="B"/>.
        /// </summary>
        internal bool Evaluate(double testValue)
        {
            // Only the test value is wrapped; B is evaluated fresh on every call, so variable
            // changes in B take effect immediately.
            return Evaluate((IUnitizedValue) (RENDALOR.Units.Absolute.abs) testValue, B.Evaluate(), this.LogicalRelationship);
        }

        /// <summary>
        /// Compares the evaluated <see cref="A"/> with the evaluated <see cref="B"/>.
        /// </summary>
        public override bool Evaluate()
        {
            // Both sides are evaluated on each call, so results follow the current variable
            // assignments.
            return Evaluate(A.Evaluate(), B.Evaluate(), this.LogicalRelationship);
        }

        /// <summary>
        /// A method to safely parse a <see cref="string"/> as comparison and return an <see cref="Comparator"/> if it succeeds.
        /// </summary>
        /// <returns>Nullable <see cref="Comparator"/></returns>
        public static Comparator SafelyParse(string comparison, out Exception exception, bool allowVariables = true)
        {
            // The parser only yields a ConditionalExpression for ternary text, so a bare
            // comparison is given a trailing "?1:0"; for example "x<5" becomes "x<5?1:0".
            while (comparison.Contains("?") is false)
            {
                comparison += "?1:0";
            }

            // Any parse that is not a conditional, including a failed parse, returns null; failure
            // details come through the exception out parameter.
            return ExpressionContainer.SafelyParse(comparison, out exception, allowVariables) is ConditionalExpression conditional
                       ? conditional.Comparator
                       : null;
        }
    }
}
