/*
 * Picks one of two subexpressions by a comparison. Evaluate hands the values of A and B to the
 * Comparator, then evaluates BaseValue if it returns true and Alternative if not, so only the
 * chosen branch is computed. The copy constructor clones each subexpression, so edits to a clone
 * leave the original's tree alone. Each property setter returns early on an equal value and
 * otherwise raises change notifications. Setting Alternative or Comparator also signals that
 * Variables may have changed.
 */
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Logic;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Numerics.Expressions
{
    public class ConditionalExpression : Expression
    {
        private Expression _alternative;

        private Expression _a;

        private Expression _b;

        private Comparator _comparator;

        public ConditionalExpression(Expression baseValue, Expression alternative, Comparator comparator, Expression a, Expression b) : base(baseValue)
        {
            _alternative = alternative;

            _comparator = comparator;

            _a = a;

            _b = b;
        }

        #region Copy Constructor

        /// <summary>
        /// Each subexpression is cloned, but the Comparator is passed on as it is, so the copy and
        /// the original share one comparator instance.
        /// </summary>
        protected ConditionalExpression(ConditionalExpression clonee) : this(clonee?.BaseValue?.Clone(), clonee?.Alternative?.Clone(), clonee?.Comparator, clonee?.A.Clone(), clonee?.B.Clone())
        { }

        #endregion

        #region Properties

        internal Expression Alternative
        {
            get { return _alternative; }
            set
            {
                if (Equals(_alternative, value))
                    return;
                _alternative = value;
                OnPropertyChanged(nameof(Variables));
                OnPropertyChanged(nameof(Alternative));
            }
        }

        internal Expression A
        {
            get { return _a; }
            set
            {
                if (Equals(_a, value))
                    return;
                _a = value;
                OnPropertyChanged(nameof(A));
            }
        }

        internal Expression B
        {
            get { return _b; }
            set
            {
                if (Equals(_b, value))
                    return;
                _b = value;
                OnPropertyChanged(nameof(B));
            }
        }

        internal Comparator Comparator
        {
            get { return _comparator; }
            set
            {
                if (Equals(_comparator, value))
                    return;
                _comparator = value;
                OnPropertyChanged(nameof(Variables));
                OnPropertyChanged(nameof(Comparator));
            }
        }

        /// <summary>
        /// Collects variables from BaseValue, Alternative and this class's compared operands A
        /// and B.
        /// </summary>
        internal override List<Variable> Variables => BaseValue.Variables.Concat(Alternative.Variables).Concat(A.Variables).Concat(B.Variables).ToList();

        #endregion

        #region Methods

        public override Expression Clone() => new ConditionalExpression(this);

        #endregion

        #region Implementations

        public override IUnitizedValue Evaluate()
        {
            // Without a comparator no branch can be chosen, so null is returned here rather than
            // the Result property.
            if (Comparator == null)
                return null;

            // A missing branch gives the Result property unchanged. Neither A nor B is evaluated
            // in that case.
            if (BaseValue == null || Alternative == null)
                return Result;

            // Example: with A = 3, B = 5 and a comparator that returns true when its first value
            // is less than its second, BaseValue is evaluated. With A = 7 instead, Alternative is
            // evaluated.
            return Comparator.Evaluate(A.Evaluate(), B.Evaluate()) ? BaseValue.Evaluate() : Alternative.Evaluate();
        }

        #endregion
    }
}
