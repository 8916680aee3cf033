/*
 * Raises the value of BaseValue to the power of the value of Exponent with Math.Pow, and throws
 * ArgumentInvalidAlert unless both operands are scalar. Both operands are evaluated before that
 * check. A successful result is stored in the inherited Result, which is also what Evaluate
 * returns while either operand is missing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Numerics.Expressions
{
    public class Exponential : Expression
    {
        private Expression _exponent;

        public Exponential(Expression baseValue, Expression exponent) : this(baseValue)
        {
            _exponent = exponent;
        }

        internal Exponential(Expression baseValue) : base(baseValue)
        {
        }

        /// <summary>
        /// Both subexpressions are cloned, leaving the new instance independent of the original's
        /// tree.
        /// </summary>
        protected Exponential(Exponential clonee) : this(clonee?.BaseValue?.Clone(), clonee?.Exponent?.Clone()) { }

        #region Properties

        internal Expression Exponent
        {
            get { return _exponent; }
            set
            {
                if (Equals(_exponent, value))
                    return;
                _exponent = value;
                OnPropertyChanged(nameof(Variables));
                OnPropertyChanged(nameof(Exponent));
            }
        }

        internal override List<Variable> Variables => BaseValue.Variables.Concat(Exponent.Variables).ToList();

        #endregion

        #region Implementations

        /// <exception cref="ArgumentInvalidAlert"></exception>
        public override IUnitizedValue Evaluate()
        {
            if (BaseValue == null || Exponent == null)
                return Result;

            var baseValue = BaseValue.Evaluate();

            var exponentValue = Exponent.Evaluate();

            // Only a scalar base is raised: a power of a unit, such as a length squared, is no unit
            // the result could carry.
            if (exponentValue is abs && baseValue is abs)
                return Result = baseValue.ReassignClone(Math.Pow(baseValue.Value, exponentValue.Value));

            throw new ArgumentInvalidAlert("Invalid exponential.", "Bases and exponents must be scalar values.");
        }

        public override Expression Clone() => new Exponential(this);

        #endregion
    }
}
