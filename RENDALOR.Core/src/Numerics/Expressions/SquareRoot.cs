using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// This represents a square root function with any expression inside the function.
    /// Inherits from Expression. The SquareRoot class holds the expression or
    /// value that the Square Root operation will be applied to in its BaseValue.
    /// </summary>
    public class SquareRoot : Expression
    {

        /// <inheritdoc />
        /// <summary>Default ctor for a square root expression</summary>
        public SquareRoot()
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Ctor that defines the expression to take the square root of
        /// </summary>
        /// <param name="baseValue">expression to take square root of</param>
        public SquareRoot(Expression baseValue) : base(baseValue)
        {
            
        }
        /// <summary>
        /// Empty if no operand has been set, as after the parameterless constructor.
        /// </summary>
        internal override List<Variable> Variables => BaseValue?.Variables ?? new List<Variable>();
        /// <summary>
        /// Clone method prdoucing a deep copy of the value. Creates a deep copy to avoid null assingment of set values.
        /// </summary>
        /// <returns></returns>
        public override Expression Clone()
        {
            // Throws if no operand has been set.
            return new SquareRoot(BaseValue.Clone());
        }
        /// <summary>
        /// Abstract evaluation of the expression. The contained expression is evaluated down from a general expression to abstract 
        /// then passed through the use of the System.Math Sqrt function.
        /// </summary>
        /// <returns>Abstract representation of the evaluation result</returns>
        public override IUnitizedValue Evaluate()
        {
            if (BaseValue != null)
            {
                var aBase = BaseValue?.Evaluate();
                // Only a scalar is rooted: the root of a unit, such as of a length, is no unit the
                // result could carry. A negative number yields NaN from Math.Sqrt.
                if (!(aBase is abs))
                    throw new ArgumentInvalidAlert("Invalid square root.", "Square roots must be of scalar values.");
                return Result = aBase.ReassignClone(Math.Sqrt( aBase.Value));
            }

            return Result;
        }
    }
}
