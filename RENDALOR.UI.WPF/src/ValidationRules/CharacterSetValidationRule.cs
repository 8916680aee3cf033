/*
 * Checks that a value's text uses only characters from an allowed set, and names the offending
 * characters in the error message. The allowed set is kept in a separate DependencyObject so its
 * string can be supplied through data binding, which a ValidationRule alone cannot take.
 */
#region

using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace RENDALOR.UI.WPF.ValidationRules
{
    public class CharacterSetValidationRule : ValidationRule
    {
        #region Properties

        /// <summary>
        /// Defaults to ASCII letters, digits and underscore, and the check is case-sensitive.
        /// </summary>
        public CharacterSet Characters
        {
            get; set
                 ;
        } = new() {Characters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_"};

        #endregion


        #region Methods

        // ReSharper disable once ExceptionNotDocAnnotated
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var result = Convert.ToString(value);
            // An empty value passes, and so does any value when the allowed set is empty or unset.
            if (string.IsNullOrEmpty(result) || string.IsNullOrEmpty(Characters.Characters))
                return new ValidationResult(true, null);
            // Keeps every disallowed character in input order, duplicates included; with the
            // default set, "a-b-" gives "Invalid characters: --".
            var badCharacters = result.Where(c => Characters.Characters.Contains(c) == false)
                                      .ToList();

            return badCharacters.Count < 1
                ? new ValidationResult(true, null)
                : new ValidationResult(false, $"Invalid characters: {string.Join("", badCharacters)}");
        }

        #endregion
    }

    public class CharacterSet : DependencyObject
    {
        #region Properties

        public string Characters
        {
            get         => (string) GetValue(CharacterSetProperty);
            set         => SetValue(CharacterSetProperty, value);
        }

        #endregion

        public static readonly DependencyProperty CharacterSetProperty =
            DependencyProperty.Register("Characters", typeof(string), typeof(CharacterSet));
    }
}
