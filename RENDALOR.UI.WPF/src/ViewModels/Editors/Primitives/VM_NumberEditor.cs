/*
 * Edits a numeric value held in EditedObject, whose runtime type drives range checks and parsing.
 * Increase and Decrease apply Step with dynamic arithmetic, then parse the result text back into
 * the edited type. Every change goes through SetValue, which refreshes Value and both enable
 * flags.
 */
using System;
using Prism.Commands;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_NumberEditor : VM_EditorBase
    {

        /// <summary>
        /// Boxed int by default, used as the step in both directions.
        /// </summary>
        public object Step = 1;

        public VM_NumberEditor()
        {
            DecreaseCommand = new DelegateCommand(Decrease);
            IncreaseCommand = new DelegateCommand(Increase);

            // Text that throws while parsing leaves the current value unchanged.
            ParseCommand = new DelegateCommand<string>(s =>
            {
                try
                {
                    SetValue(Parse(s));
                }
                catch (Exception)
                {

                }
            });
        }

        private Type PropertyType => EditedObject?.GetType();

        private dynamic NumericValue => EditedObject;

        public bool CanDecrease
        {
            get
            {
                if (EditedObject != null)
                {
                    if (VM_Number.Ranges.TryGetValue(PropertyType, out var value))
                    {
                        // With a first range element of 0, a value of 0 gives false and 1 gives
                        // true; types without a range entry give false.
                        return NumericValue >= (dynamic)value[0] + 1;
                    }
                }

                return false;
            }
        }

        public bool CanIncrease
        {
            get
            {
                if (EditedObject != null)
                {
                    if (VM_Number.Ranges.TryGetValue(PropertyType, out var value))
                    {
                        // Mirrors CanDecrease, using the second element minus one.
                        return NumericValue <= (dynamic)value[1] - 1;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// C# has no operator mixing ulong with the int step, so the step is converted first.
        /// </summary>
        private dynamic StepValue => NumericValue is ulong ? Convert.ToUInt64(Step) : Step;

        public DelegateCommand DecreaseCommand { get; }

        public DelegateCommand IncreaseCommand { get; }

        /// <summary>
        /// Raises the flag and Value notifications for the newly assigned object.
        /// </summary>
        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();
            SetValue(EditedObject);
        }

        private void Decrease()
        {
            if (CanDecrease)
                SetValue(Parse((NumericValue - StepValue).ToString()));
        }

        private void Increase()
        {
            if (CanIncrease)
                SetValue(Parse((NumericValue + StepValue).ToString()));
        }

        public string Value => EditedObject?.ToString();

        public void SetValue(object value)
        {
            EditedObject = value;
            OnPropertyChanged("CanDecrease");
            OnPropertyChanged("CanIncrease");
            System.Windows.Input.Keyboard.ClearFocus();
            OnPropertyChanged("Value");
        }

        public object Parse(string input)
        {
            // The target type comes from EditedObject, so no object means null.
            if (PropertyType != null)
                return Helpers.ParsingHelpers.ParseNumericExpression(input, PropertyType);
            return null;
        }
    }
}
