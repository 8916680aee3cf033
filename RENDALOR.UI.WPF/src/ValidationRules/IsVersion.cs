/*
 * Accepts a value that is already a RENDALOR.Catalogs.Version, or a string that its TryParse
 * accepts; null, other types and unparsable text fail with an example in the message.
 */
#region

using System.Globalization;
using System.Windows.Controls;

#endregion

namespace RENDALOR.UI.WPF.ValidationRules
{
    public class IsVersion : ValidationRule
    {
        #region Methods

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is RENDALOR.Catalogs.Version) return ValidationResult.ValidResult;

            if (value is string candidate && RENDALOR.Catalogs.Version.TryParse(candidate, out _)) return ValidationResult.ValidResult;

            return new ValidationResult(false, "Please enter a valid version, e.g: 1.0.4");
        }

        #endregion
    }
}
