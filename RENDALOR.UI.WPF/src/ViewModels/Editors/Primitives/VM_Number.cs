/*
 * Steps a numeric property value up or down by Step, kept within the minimum and maximum of its
 * own type. Each step first checks the bound, does the arithmetic through dynamic, then turns the
 * result into text and parses it back as PropertyType. SetValue and Reset then raise change
 * notifications for CanDecrease and CanIncrease, so the step buttons refresh.
 */
using Prism.Commands;

using System;
using System.Collections.Generic;

using Xceed.Wpf.Toolkit.PropertyGrid;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_Number : VM_PropertyEditorBase
    {
        /// <summary>
        /// Boxed lower and upper bounds per numeric type, read by CanDecrease (index 0) and
        /// CanIncrease (index 1) through dynamic comparison.
        /// </summary>
        internal static readonly Dictionary<Type, object[]> Ranges = new Dictionary<Type, object[]>()
        {
            {typeof(byte),    new object[]{byte.MinValue,    byte.MaxValue}        },
            {typeof(sbyte),   new object[]{sbyte.MinValue,   sbyte.MaxValue}       },
            {typeof(ushort),  new object[]{ushort.MinValue,  ushort.MaxValue}      },
            {typeof(short),   new object[]{short.MinValue,   short.MaxValue}       },
            {typeof(uint),    new object[]{uint.MinValue,    uint.MaxValue}        },
            {typeof(int),     new object[]{int.MinValue,     int.MaxValue}         },
            {typeof(ulong),   new object[]{ulong.MinValue,   ulong.MaxValue}       },
            {typeof(long),    new object[]{long.MinValue,    long.MaxValue}        },
            {typeof(float),   new object[]{float.MinValue,   float.MaxValue}       },
            {typeof(double),  new object[]{double.MinValue,  double.MaxValue}      },
            {typeof(decimal), new object[]{decimal.MinValue, decimal.MaxValue}      }
        };

        /// <summary>
        /// Boxed int by default, so StepValue converts it when the value is a ulong.
        /// </summary>
        public object Step = 1;

        public VM_Number()
        {
            DecreaseCommand = new DelegateCommand(Decrease);
            IncreaseCommand = new DelegateCommand(Increase);
        }

        public override bool IsExtensible => false;

        /// <summary>
        /// Null when PropertyItem is null.
        /// </summary>
        private dynamic NumericValue => ((CustomPropertyItem)PropertyItem)?.Value;

        /// <summary>
        /// The check compares the value with its bound directly, so it cannot wrap. A byte at 0 is
        /// not above 0, so decrease is disabled. Types missing from Ranges can never step.
        /// </summary>
        public bool CanDecrease 
            => IsEditable && Ranges.TryGetValue(PropertyType, out object[] boundaries) && 
                              NumericValue > boundaries[0];
        /// <summary>
        /// Mirrors CanDecrease against the upper bound, so an int at int.MaxValue cannot increase.
        /// </summary>
        public bool CanIncrease 
            => IsEditable && Ranges.TryGetValue(PropertyType, out object[] boundaries) && 
                              NumericValue < boundaries[1];

        /// <summary>
        /// C# has no + or - between ulong and int, so the dynamic binder would fail on 5UL + 1.
        /// After conversion, the result is 6UL.
        /// </summary>
        private dynamic StepValue => NumericValue is ulong ? Convert.ToUInt64(Step) : Step;

        public DelegateCommand DecreaseCommand { get; }
        public DelegateCommand IncreaseCommand { get; }

        private void Decrease()
        {
            // Dynamic arithmetic widens small types: byte 3 minus 1 gives int 2. The text "2" is
            // parsed back into a byte.
            if (CanDecrease)
                SetValue(Parse((NumericValue - StepValue).ToString()));
        }

        private void Increase()
        {
            if (CanIncrease)
                SetValue(Parse((NumericValue + StepValue).ToString()));
        }

        public override void SetValue(object value)
        {
            base.SetValue(value);
            // Raised after the base set, so the bound checks read the new value.
            OnPropertyChanged(nameof(CanDecrease));
            OnPropertyChanged(nameof(CanIncrease));
        }

        public override object Parse(string input)
        {
            // With no PropertyType there is no target type to parse into.
            if (PropertyType is not null)
                return Helpers.ParsingHelpers.ParseNumericExpression(input, PropertyType);
            return null;
        }

        public override void Reset()
        {
            base.Reset();
            OnPropertyChanged(nameof(CanDecrease));
            OnPropertyChanged(nameof(CanIncrease));
        }
    }
}
