using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Units;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// This represents the absolute value of any expression.
    /// Inherits from Expression. The Modulus class holds the expression or value in its BaseValue
    /// that the absolute value will be applied to.
    /// </summary>
    public class Modulus : Expression
    {


        /// <summary>
        /// Default Ctor for Modulus
        /// </summary>
        /// <param name="baseValue">defaults to null unless assigned to</param>
        public Modulus(Expression baseValue) : base(baseValue)
        {
        }
        /// <summary>
        /// Clones the operand so the copy shares no subtree with the original; a null operand stays
        /// null.
        /// </summary>
        protected Modulus(Modulus clonee) : this(clonee?.BaseValue?.Clone())
        {
        }
        #region Members
        /// <summary>
        /// Gets a list of all the variables within an abstract structure
        /// </summary>
        internal override List<Variable> Variables => BaseValue.Variables.ToList();
        #endregion
        /// <summary>
        /// This returns a deep copy of the current class and allows for the expression class to be mutable
        /// </summary>
        /// <returns></returns>
        public override Expression Clone()
        {
            return new Modulus(this);
        }

        /// <summary>
        /// Makes positive.
        /// </summary>
        /// <returns>+|expressioin|</returns>
        public override IUnitizedValue Evaluate()
        {
            if (BaseValue != null)
            {
                Result = BaseValue.Evaluate();
                // Only the number changes; the unit of the evaluated base is kept.
                return Result = Result.ReassignClone(Math.Abs(Result.Value));
            }

            // With no operand, the previously stored Result is returned, null if never evaluated.
            return Result;

        }
    }
}
