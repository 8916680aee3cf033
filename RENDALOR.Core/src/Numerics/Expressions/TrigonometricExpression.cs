/*
 * Applies one of six trigonometric functions from Math to the numeric value of a wrapped base
 * expression and stores the number in the inherited Result. Changing Function raises a
 * property-changed notification, and cloning calls Clone on the base expression.
 */
namespace RENDALOR.Numerics.Expressions {
    using RENDALOR.Units;
    using System;
    using System.Collections.Generic;

    /// <summary>Represents an trigonometric expression.</summary>
    public class TrigonometricExpression : Expression {
        private TrigonometricFunction function;

        /// <summary>Initialize a new instance of the <see cref="TrigonometricExpression"/> class.</summary>
        /// <param name="function">Trigonometric function type.</param>
        /// <param name="baseValue">Base <see cref="Expression"/>.</param>
        public TrigonometricExpression(TrigonometricFunction function, Expression baseValue) : base(baseValue) {
            this.function = function;
        }

        /// <summary>Initialize a new instance of the <see cref="TrigonometricExpression"/> class.</summary>
        /// <param name="function">Trigonometric function type.</param>
        public TrigonometricExpression(TrigonometricFunction function) : this(function, null) { }

        /// <summary>
        /// A null base stays null in the copy, because Clone is only called through the
        /// null-conditional operator.
        /// </summary>
        protected TrigonometricExpression(TrigonometricExpression clonee)
            : this(clonee.Function, clonee.BaseValue?.Clone()) { }

        internal TrigonometricFunction Function {
            get => function;
            set {
                // Assigning the same function again raises no notification.
                if (function != value) {
                    function = value;
                    OnPropertyChanged(nameof(Function));
                }
            }
        }

        /// <summary>
        /// With no base expression, this gives a new empty list instead of null.
        /// </summary>
        internal override List<Variable> Variables => BaseValue?.Variables ?? new List<Variable>();

        /// <summary>Evaluates the expression.</summary>
        /// <returns>Evaluation result.</returns>
        public override IUnitizedValue Evaluate() {
            var baseValue = default(double);
            // Without a base there is nothing to compute, so the last stored Result is returned
            // unchanged.
            if (BaseValue == null)
                return Result;
            // Only the raw number is used and any unit is dropped. Math treats it as radians, so
            // Sin of 0 gives 0, and Asin or Acos of 2 gives NaN.
            baseValue = BaseValue.Evaluate().Value;

            switch (Function) {
                case TrigonometricFunction.Asin: baseValue = Math.Asin(baseValue); break;
                case TrigonometricFunction.Acos: baseValue = Math.Acos(baseValue); break;
                case TrigonometricFunction.Atan: baseValue = Math.Atan(baseValue); break;
                case TrigonometricFunction.Cos: baseValue = Math.Cos(baseValue); break;
                case TrigonometricFunction.Sin: baseValue = Math.Sin(baseValue); break;
                case TrigonometricFunction.Tan: baseValue = Math.Tan(baseValue); break;
                // An unrecognised function returns null and leaves Result as it was.
                default: return null;
            }

            Result = (AbsoluteValue)baseValue;
            return Result;
        }

        /// <summary>Clone this instance.</summary>
        /// <returns>Cloned instance.</returns>
        public override Expression Clone() => new TrigonometricExpression(this);

    }
}
