/*
 * Accepts a value that is already an IPAddress, or a string that IPAddress.TryParse accepts in
 * IPv4 or IPv6 form; null, other types and unparsable text fail.
 */
#region

using System.Globalization;
using System.Net;
using System.Windows.Controls;

#endregion

namespace RENDALOR.UI.WPF.ValidationRules
{
    public class IsIPAddress : ValidationRule
    {
        #region Methods

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is IPAddress) return ValidationResult.ValidResult;

            if (value is string candidate && IPAddress.TryParse(candidate, out _)) return ValidationResult.ValidResult;

            return new ValidationResult(false, "Please enter a valid IP address, e.g: 203.0.113.103");
        }

        #endregion
    }
}
