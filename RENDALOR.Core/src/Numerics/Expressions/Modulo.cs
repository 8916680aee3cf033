using System.Collections.Generic;
using System.Linq;
using RENDALOR.Units;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// This represents the modulo operator in mathematics. Contains and overrides the operation function.
    /// Inherits from Expression. The Modulo class hold a property called Divisor (<see cref="Modulo.Divisor"/>) which
    /// contains the divisor expression. 
    /// </summary>
    public class Modulo : Expression
    {
        private Expression _divisor;

        /// <summary>
        /// Default ctor for Modulo
        /// </summary>
        /// <param name="baseValue">Numerator</param>
        /// <param name="divisor">Denominator</param>
        public Modulo(Expression baseValue, Expression divisor) : base(baseValue)
        {
            _divisor = divisor;
        }

        /// <summary>
        /// Clone ctor for Modulo.
        /// </summary>
        /// <param name="clonee">Modulo to copy</param>
        protected Modulo(Modulo clonee) : this(clonee?.BaseValue?.Clone(), clonee?.Divisor?.Clone())
        {
        }
        /// <summary>
        /// Gets or sets the divisor
        /// </summary>
        internal Expression Divisor
        {
            get => _divisor;
            set
            {
                // Setting an equal divisor raises no events; a real change notifies both Divisor
                // and Variables, because the variable list is derived from it.
                if (Equals(_divisor, value))
                    return;
                _divisor = value;
                OnPropertyChanged(nameof(Variables));
                OnPropertyChanged(nameof(Divisor));
            }
        }

        /// <summary>
        /// Throws if either operand is null; variables that occur in both operands appear twice.
        /// </summary>
        internal override List<Variable> Variables => BaseValue.Variables.Concat(Divisor.Variables).ToList();

        public override Expression Clone()
        {
            return new Modulo(this);
        }

        /// <summary>
        /// With either operand null, the last stored Result is returned unchanged, which is null
        /// before any full evaluation.
        /// </summary>
        public override IUnitizedValue Evaluate()
        {
            if (BaseValue != null && Divisor != null)
            {
                Result = BaseValue.Evaluate();
                // The result keeps the base value's unit; the divisor contributes only its number,
                // and C# % on doubles keeps the dividend's sign, so -7 % 3 gives -1.
                return Result = Result.ReassignClone(Result.Value % Divisor.Evaluate().Value);
            }

            return Result;
        }
    }
}
