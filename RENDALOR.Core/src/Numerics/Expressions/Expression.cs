/*
 * Abstract base for expression nodes: each subclass supplies Evaluate, Clone and the Variables it
 * contains, and holds its first operand in BaseValue. The AssignVariableValue overloads all funnel
 * into the Number overload, which walks Variables and sets the BaseValue of each matching
 * variable, so the values are seen by the next Evaluate. Result holds what a subclass last stored.
 * Its setter, like BaseValue's, raises a change notification only on a new value.
 */
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Logic;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Numerics.Expressions
{
    public abstract class Expression : ChangeNotifyingObjectBase, ICloneable<Expression>, IVariableExpression
    {
        private Expression _baseValue;

        private IUnitizedValue _result;

        internal abstract List<Variable> Variables { get; }

        public abstract Expression Clone();

        public abstract IUnitizedValue Evaluate();

        protected Expression() { }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="baseValue">The base value of the expression.</param>
        protected Expression(Expression baseValue)
        {
            _baseValue = baseValue;
        }

        #region Properties

        internal Expression BaseValue
        {
            get { return _baseValue; }
            set
            {
                if (Equals(_baseValue, value))
                    return;
                _baseValue = value;
                OnPropertyChanged(nameof(BaseValue));
            }
        }

        public virtual bool AssignVariableValue(string symbol, double value) => AssignVariableValue(symbol, new Number(value));

        public virtual bool AssignVariableValue(string symbol, IUnitizedValue value) => AssignVariableValue(symbol, new Number(value));
        
        public virtual bool AssignVariableValue(string symbol, Number value)
        {
            // Returns true if at least one variable carries the symbol and false when none does. A
            // symbol appearing several times gets every occurrence set to the same Number.
            var updated = false;
            foreach (var variable in Variables.Where(v => Equals(v.Symbol, symbol)))
            {
                updated = true;
                variable.BaseValue = value;
            }
            return updated;
        }

        /// <summary>
        /// The result of the expression after being evaluated.
        /// </summary>
        protected internal IUnitizedValue Result
        {
            get { return _result; }
            protected set
            {
                if (Equals(_result, value))
                    return;
                _result = value;
                OnPropertyChanged(nameof(Result));
            }
        }

        #endregion

        #region Implementations

        /// <summary>
        /// Lets a plain double stand wherever an Expression is expected. For example, passing 2.5
        /// as a divisor wraps it in a Number.
        /// </summary>
        public static implicit operator Expression(double value)
        {
            return new Number(value);
        }

        #endregion
    }
}
