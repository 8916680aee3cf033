using System.Collections.Generic;
using System.Linq;
using RENDALOR.Units;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// This represents the unary minus for any expression.
    /// Inherits from Expression. The Negate class holds the expression or
    /// value that the negation will be applied to in its BaseValue.
    /// </summary>
    public class Negate : Expression
    {


        /// <summary>
        /// Default Ctor for Negate
        /// </summary>
        /// <param name="baseValue">defaults to null unless assigned to</param>
        public Negate(Expression baseValue) : base(baseValue)
        {
        }
        #region Members
        /// <summary>
        /// Gets a list of all the variables within an abstract structure
        /// </summary>
        internal override List<Variable> Variables => BaseValue.Variables; 
        #endregion

        #region Methods
        /// <summary>
        /// This returns a deep copy of the current class and allows for the expression class to be mutable
        /// </summary>
        /// <returns></returns>
        public override Expression Clone()
        {
            // Throws if BaseValue is null, unlike Evaluate, which tolerates it.
            return new Negate(BaseValue.Clone());
        }


        /// <summary>
        /// Abstract evaluation of the expression. The base value is evaluated and the result is negated.
        /// </summary>
        /// <returns>Abstract representation of the evaluation result</returns>
        public override IUnitizedValue Evaluate()
        {
            if (BaseValue != null)
            {
                var aBase = BaseValue.Evaluate();
                // Flips the sign of the number and keeps the unit of the evaluated base.
                return Result = aBase.ReassignClone(-aBase.Value);
            }

            return Result;
        } 
        #endregion
    }
}
