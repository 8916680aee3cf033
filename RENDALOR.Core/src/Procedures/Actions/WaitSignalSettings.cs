using System;
using System.Linq;
using RENDALOR.Communications;
using RENDALOR.Logic;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Settings for waiting for some arbitrary signal state
    /// </summary>
    [DataContract]
    public class WaitSignalSettings : WaitActionSettings, IEquatable<WaitSignalSettings>
    {
        /// <summary>
        /// Backing boolean logic expression.
        /// </summary>
        private Comparator _comparator;

        /// <summary>
        /// The symbol on which the logic expression is defined.
        /// </summary>
        private string _signalSymbol;

        /// <summary>
        /// The electrical signal to wait for.
        /// </summary>
        private ElectricSignal _signal;

        /// <summary>
        /// String value that represents the backing expression.
        /// </summary>
        private string _expression;

        /// <summary>
        /// Json.NET matches the "signal" and "expression" values to these parameters by name.
        /// </summary>
        [JsonConstructor]
        public WaitSignalSettings(ElectricSignal signal, string expression)
        {
            _signal = signal;
            // The value goes through the property rather than the field, so the comparator and
            // symbol are built. Setting only the field would leave IsValid false.
            Expression = expression;
        }

        /// <summary>
        /// True becomes "x&gt;0" and false becomes "x==0". The digital check runs after the chained
        /// constructor has already parsed the expression, and signal must not be null here.
        /// </summary>
        public WaitSignalSettings(ElectricSignal signal, bool high) : this(signal, high ? "x>0" : "x==0")
        {
            if (signal.Quantization != SignalQuantization.Digital)
            {
                throw new Alerts.ArgumentInvalidAlert(string.Format(
                    "Can only check for boolean values on a {0} signal",
                    SignalQuantization.Digital), "signal");
            }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="clonee"></param>
        public WaitSignalSettings(WaitSignalSettings clonee) : base(clonee)
        {
            _signal = clonee.Signal;
            // Going through the property rebuilds the comparator and symbol from the copied text.
            Expression = clonee.Expression;
        }

        /// <summary>
        /// The electrical signal to wait for.
        /// </summary>
        [DataMember]
        public ElectricSignal Signal
        {
            get { return _signal; }
            set
            {
                //	No update? No-go!
                if (Equals(_signal, value)) return;
                else _signal = value;

                OnPropertyChanged("Signal");
            }
        }

        /// <summary>
        /// String representation of the comparator
        /// </summary>
        [DataMember]
        public string Expression
        {
            get { return _expression; }
            set
            {
                //	No update?
                if (string.Equals(_expression, value, StringComparison.Ordinal)) return;
                _expression = value;

                // The new text is stored and announced before parsing, so a non-empty invalid
                // expression still replaces the old one when its exception is thrown below.
                OnPropertyChanged("Expression");

                Exception exception;
                _comparator = Comparator.SafelyParse(_expression, out exception, true);

                //	No valid change? No-go
                if (exception != null && !string.IsNullOrEmpty(_expression)) throw exception;

                // Empty text leaves no comparator to take a symbol from.
                if (_comparator == null || string.IsNullOrEmpty(_expression))
                {
                    _signalSymbol = null;
                    return;
                }

                // Both sides together must hold exactly one variable entry. "x>0" gives "x", while
                // an expression with none or two fails here.
                _signalSymbol = _comparator.A.Variables.Concat(_comparator.B.Variables).Single().Symbol;
            }
        }

        public override bool IsValid
        {
            get { return _comparator != null && _signalSymbol != null; }
        }

        /// <summary>
        /// Evaluates the [symbol:=variable value] against the backing comparator
        /// </summary>
        /// <returns></returns>
        public bool Evaluate()
        {
            // This requires IsValid. The signal's current value is bound to the symbol on every
            // call, so the result reflects the state at that moment.
            _comparator.AssignVariableValue(_signalSymbol, this.Signal.State.Value.Value);
            return _comparator.Evaluate();
        }

        public override string ToString()
        {
            return IsValid ? string.Format("{0} evaluation ({1})", Signal, Expression) : "invalid signal expression";
        }

        public override SettingsBase Clone()
        {
            return new WaitSignalSettings(this);
        }

        public override bool Equals(object other)
        {
            return Equals(other as WaitSignalSettings);
        }

        public bool Equals(WaitSignalSettings other)
        {
            if (other == null) return false;
            if (this == other) return true;
            // Two null signals count as equal. The comparator is left out because it derives from
            // Expression.
            return (Signal?.Equals(other.Signal) ?? other.Signal == null)
                && this.Identity.Equals(other.Identity)
                && string.Equals(Expression, other.Expression);
        }
    }
}
