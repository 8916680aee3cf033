/*
 * Represents a named expression whose value comes from an optional assigned expression; evaluating
 * it evaluates that expression and stores the result.
 */
using System;
using System.Collections.Generic;
using RENDALOR.Units;
namespace RENDALOR.Numerics.Expressions
{
    public class Variable : Expression
    {
        private string symbol;
        public Variable(string symbol, Expression initialValue = null) : base(initialValue)
        {
            this.symbol = symbol;
            // A variable depends only on itself, so its variable list holds just this instance.
            Variables = new List<Variable> { this };
        }

        /// <summary>
        /// A null clonee yields a variable with no symbol and no value; otherwise the assigned
        /// value goes through its own Clone.
        /// </summary>
        protected Variable(Variable clonee)
            : this(clonee?.Symbol, clonee?.BaseValue?.Clone())
        {
        }

        internal string Symbol
        {
            get { return symbol; }
            set
            {
                // The ordinal comparison raises the change notification only when the symbol
                // actually differs.
                if (!string.Equals(symbol, value, StringComparison.Ordinal))
                {
                    symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }

        internal override List<Variable> Variables { get; }

        public override Expression Clone()
        {
            return new Variable(this);
        }

        public override IUnitizedValue Evaluate()
        {
            if (BaseValue != null) return Result = BaseValue.Evaluate();
            // An unassigned variable cannot be evaluated.
            throw new ArgumentException(Symbol + " must be assigned.");
        }
    }
}
