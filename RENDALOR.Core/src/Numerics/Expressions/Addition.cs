/*
 * Represents one sum node in an expression tree. It pairs the base expression held by the base
 * class with an addend, evaluates both, adds their unitized results and caches the sum in Result.
 */
using RENDALOR.Units;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using RENDALOR.Resources;

namespace RENDALOR.Numerics.Expressions
{ 
    public class Addition : Expression
    {
        public override Expression Clone()
        {
            return new Addition(this);
        }

        public Addition(Expression baseValue, Expression addend) : base(baseValue)
        {
            _addend = addend;
        }

        /// <summary>
        /// Calls Clone on each operand so the copy gets its own operands. The null-conditionals let
        /// a null clonee or a null operand pass through as null.
        /// </summary>
        protected Addition(Addition clonee) : this(clonee?.BaseValue?.Clone(), clonee?.Addend?.Clone())
        {
        }

        internal Expression Addend
        {
            get => _addend;
            set
            {
                // Notifications are raised only for a different value. Variables is announced
                // first because it is derived from Addend.
                if (!Equals(_addend, value))
                {
                    _addend = value;
                    OnPropertyChanged(nameof(Variables));

                    OnPropertyChanged(nameof(Addend));
                }
            }
        }

        internal override List<Variable> Variables => BaseValue.Variables.Concat(Addend.Variables).ToList();

        public override IUnitizedValue Evaluate()
        {
            // If either operand is null, the previously cached Result is returned unchanged;
            // otherwise the new sum is stored in Result and returned.
            return BaseValue == null || Addend == null ? Result : Result = BaseValue.Evaluate().Add(Addend.Evaluate());
        }

        private Expression _addend;
    }
}
