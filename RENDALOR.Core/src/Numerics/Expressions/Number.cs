using System.Collections.Generic;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// A singular number. Can either be defined as a float or an abstract value.
    /// </summary>
    public class Number : Expression
    {
        private IUnitizedValue _value;

        #region Ctor
        public Number()
        {
        }
        /// <summary>
        /// Constuct with an Abstruct value as set in code use.
        /// </summary>
        /// <param name="measurement">Abstract structure tha ttheh number will represnt</param>
        public Number(IUnitizedValue measurement)
        {
            _value = measurement;
        }

        /// <summary>
        /// Init with a specified double
        /// </summary>
        /// <param name="value">Scalar value the number will represent</param>
        public Number(double value)
        {
            // A plain double is stored as the scalar abs type, which Multiplication accepts as a
            // scalar factor.
            _value = (abs)value;
        }
        #endregion
        #region Members
        /// <summary>
        /// Get an set the ABstract value. Can be of any kind including a scalar value.
        /// </summary>
        public IUnitizedValue Value
        {
            get => _value;
            set
            {
                if (Equals(_value, value))
                    return;
                _value = value;
                // Notifies only on a real change; the value is compared with Equals first.
                OnPropertyChanged(nameof(Value));
            }
        }
        #region Values

        /// <summary>
        /// A number holds no variables, so the list is always empty and fresh on each call.
        /// </summary>
        internal override List<Variable> Variables => new List<Variable>();
        #endregion
        #endregion
        #region Methods
        /// <summary>
        /// Clone method producing a new number that holds the same value.
        /// </summary>
        /// <returns></returns>
        public override Expression Clone()
        {
            // The new number holds the same value reference; no copy of the value is made here.
            return new Number(Value);
        }
        /// <summary>
        /// Basic eveluation of the stored Abstract value
        /// </summary>
        /// <returns>The abstract value or a scalar</returns>
        public override IUnitizedValue Evaluate()
        {
            // Returns the stored value directly and does not set Result.
            return this.Value;
        }
        #endregion
    }

}
