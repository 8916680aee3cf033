using System.Collections.Generic;
using System.Linq;
using RENDALOR.Units;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// This represents the subtraction operator in mathematics. Contains and overrides the operation function.
    /// Inherits from Expression. The Subtraction class hold a property called Subtrahend (<see cref="Subtraction.Subtrahend"/>) which
    /// contains another Expression. This can be any valid expression operation or
    /// value. 
    /// </summary>
    public class Subtraction : Expression
    {
        private Expression _subtrahend;

        #region Ctor
        
        /// <inheritdoc />
        /// <summary>
        /// Initalizes the subtraction ctor. Sets the BaseValue and the subtrahend properties to the values passed in.
        /// Null values will be overwritten later.
        /// </summary>
        /// <param name="baseValue"></param>
        /// <param name="subtrahend"></param>
        public Subtraction(Expression baseValue, Expression subtrahend) : base(baseValue)
        {
            _subtrahend = subtrahend;
        }
        /// <inheritdoc />
        /// <summary>
        /// Default ctor for a subtraction expression
        /// </summary>
        /// <param name="baseValue">Base value of the subtraction. Will set the equation as minuend - subtrahend</param>
        internal Subtraction(Expression baseValue) : base(baseValue)
        {

        } 
        /// <summary>
        /// Clone ctor for Subtraction.
        /// </summary>
        /// <param name="clonee">Subtraction to copy</param>
        protected Subtraction(Subtraction clonee) : this(clonee?.BaseValue?.Clone(), clonee?.Subtrahend?.Clone())
        {
        }
        #endregion
        #region Members
        internal Expression Subtrahend
        {
            get => _subtrahend;
            set
            {
                // Equal assignments raise nothing; a change notifies Variables too, since that
                // list is built from the subtrahend.
                if (Equals(_subtrahend, value))
                    return;
                _subtrahend = value;
                OnPropertyChanged(nameof(Variables));
                OnPropertyChanged(nameof(Subtrahend));
            }
        }

        /// <summary>
        /// Throws if either operand is null; shared variables are listed once per occurrence.
        /// </summary>
        internal override List<Variable> Variables => BaseValue.Variables.Concat(Subtrahend.Variables).ToList();
        #endregion
        #region Methods
        public override Expression Clone()
        {
            return new Subtraction(this);
        }

        /// <summary>
        /// Provides the Abstract evalutation of the Subtraction class.
        /// The Subtraction class holds two expression properties, BaseValue and Subtrahend. These properties are
        /// abstract and the evalaute accepts no parameters.
        /// </summary>
        /// <returns>Abstract Value of the overriden function</returns>
        public override IUnitizedValue Evaluate()
        {
            // Units of both operands are handled by Subtract on the evaluated base; with a missing
            // operand the previous Result is returned.
            if (BaseValue != null && Subtrahend != null)
                return Result = BaseValue.Evaluate().Subtract(Subtrahend.Evaluate());

            return Result;
        }

        #endregion
    }
}
