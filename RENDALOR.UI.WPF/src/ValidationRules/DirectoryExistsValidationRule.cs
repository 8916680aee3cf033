/*
 * Rejects an empty or null path with its own message, then passes only when Directory.Exists finds
 * a directory, so a path naming a file fails.
 */
#region

using System;
using System.Globalization;
using System.IO;
using System.Windows.Controls;

#endregion

namespace RENDALOR.UI.WPF.ValidationRules
{
    public class DirectoryExistsValidationRule : ValidationRule
    {
        #region Methods

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var path = Convert.ToString(value);

            if (string.IsNullOrEmpty(path)) return new ValidationResult(false, "Please enter a valid repository path.");

            // Directory.Exists returns false rather than throwing for malformed or inaccessible
            // paths.
            return !Directory.Exists(path) ? new ValidationResult(false, "The specified directory does not exist.") : ValidationResult.ValidResult;
        }

        #endregion
    }
}
