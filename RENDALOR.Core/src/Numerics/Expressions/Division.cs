/*
 * Divides the value of BaseValue by the value of Divisor, and accepts only a scalar divisor.
 * Evaluate stores each outcome in the inherited Result, so a later call with a missing operand
 * returns that stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Numerics.Expressions
{
    public class Division : Expression
    {
        private Expression _divisor;

        public Division(Expression baseValue, Expression divisor) : this(baseValue)
        {
            _divisor = divisor;
        }

        internal Division(Expression baseValue) : base(baseValue)
        {
        }

        protected Division(Division clonee) : this(clonee?.BaseValue?.Clone(), clonee?.Divisor?.Clone()) { }

        #region Properties

        internal Expression Divisor
        {
            get { return _divisor; }
            set
            {
                if (Equals(_divisor, value))
                    return;
                _divisor = value;
                OnPropertyChanged(nameof(Variables));
                OnPropertyChanged(nameof(Divisor));
            }
        }

        internal override List<Variable> Variables => BaseValue.Variables.Concat(Divisor.Variables).ToList();

        #endregion

        #region Methods

        public override Expression Clone() => new Division(this);

        #endregion

        #region Implementations

        /// <exception cref="ArgumentInvalidAlert"></exception>
        public override IUnitizedValue Evaluate()
        {
            if (BaseValue == null || Divisor == null)
                return Result;

            var denominator = Divisor.Evaluate();

            // The zero test comes before the type test, so a zero divisor of any kind yields NaN
            // instead of an alert. For example, 6 / 0 stores NaN in Result.
            if (denominator.Value.Equals(0.0))
                return Result = (abs)double.NaN;

            // Only the divisor's plain number reaches Divide. For 6 / 2, the numerator's Divide
            // receives 2 and its outcome is stored in Result.
            if (denominator is abs)
                return Result = BaseValue.Evaluate().Divide(denominator.Value);

            throw new ArgumentInvalidAlert("Invalid division.", "Divisors must currently be scalar values.");
        }

        #endregion
    }
}
