using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// This represents the multiplication operator in mathematics. Contains and overrides the operation function.
    /// Inherits from Expression. The Multiplication class hold a property called Multiplier (<see cref="Multiplication.Multiplier"/>) which
    /// contains another Expression. This can be any valid expression operation or
    /// value. At least one of the two factors must evaluate to an abs value.
    /// </summary>
    public class Multiplication : Expression
    {
        private Expression _multiplier;

        /// <inheritdoc />
        /// <summary>
        /// Initalizes and error checks an input pattern
        /// </summary>
        /// <param name="baseValue"></param>
        /// <param name="multiplier"></param>
        public Multiplication(Expression baseValue, Expression multiplier) : base(baseValue)
        {
            _multiplier = multiplier;
        }

        /// <summary>
        /// Clone ctor for Multiplication.
        /// </summary>
        /// <param name="clonee">Multiplication to copy</param>
        protected Multiplication(Multiplication clonee) : this(clonee?.BaseValue?.Clone(), clonee?.Multiplier?.Clone())
        {
        }
        #region Members
        internal Expression Multiplier
        {
            get => _multiplier;
            set
            {
                if (Equals(_multiplier, value))
                    return;
                _multiplier = value;
                OnPropertyChanged(nameof(Variables));
                OnPropertyChanged(nameof(Multiplier));
            }
        }
        #endregion
        /// <summary>
        /// Gets a list of all the variables within an abstract structure
        /// </summary>
        internal override List<Variable> Variables => BaseValue.Variables.Concat(Multiplier.Variables).ToList();
        #region Methods

        public override Expression Clone()
        {
            return new Multiplication(this);
        }
        /// <summary>
        /// Provides the Abstract evalutation of the Multipiplication class. The Multiplication class contain a
        /// BaseValue and a Multiplier property. These properties are abstract and the evalaute accepts no parameters.
        /// Will return the Abstract evaluation. Type containment and conversion are handled by this method.
        /// </summary>
        /// <returns>Abstract Value of the function</returns>
        /// <exception cref="ArgumentInvalidAlert">If no abs value is contained within the contained variables an error will throw. 
        /// Currently there is no mathematical support for direct asignment values.</exception>
        public override IUnitizedValue Evaluate()
        {
            // If either factor is null, no evaluation happens and the previous Result is returned.
            if (BaseValue != null && Multiplier != null)
            {
                var aValue = BaseValue.Evaluate();
                var mValue = Multiplier.Evaluate();
                // When both factors are scalars, the base is multiplied by the multiplier's
                // number.
                if (aValue is abs && mValue is abs)
                    return Result = aValue.Multiply(mValue.Value);
                if(mValue is abs)
                    return Result = aValue.Multiply(mValue.Value);
                // Only the multiplier has a unit here, so it is scaled by the scalar base and its
                // unit carries into the result.
                if(aValue is abs)
                    return Result = mValue.Multiply(aValue.Value);
                
                // Reached when neither factor is a scalar; multiplying two unitized values is
                // rejected.
                throw new ArgumentInvalidAlert("Invalid multiplication.",
                    "Multiplications must currently have at least one scalar value.");

            }
            return Result;
        }
        #endregion
    }
}
