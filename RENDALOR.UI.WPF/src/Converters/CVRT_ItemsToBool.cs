/*
 * Reports whether a bound collection or ItemsControl holds more items than the integer given as
 * ConverterParameter. An ICollection supplies its Count. An ItemsControl supplies the number of
 * visible UIElements among its Items. ConvertBack returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_ItemsToBool : IValueConverter
    {
        /// <summary>
        /// Returns true when the count is greater than the parameter. With no parameter the count
        /// is compared with 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int items_count = 0;
            int? comparee = null;

            // When both value and parameter are null, the count stays 0 and the result is 0 > 0,
            // false.
            if (parameter != null || value != null)
            {
                String str = parameter as String;

                if (value is ICollection col_value)
                    items_count = col_value.Count;
                else if (value is ItemCollection item_collection)
                    items_count = item_collection.Count;
                else if (value is ItemsControl items_control)
                {
                    ItemCollection ic_items = items_control.Items;

                    if (ic_items != null)
                    {
                        List<UIElement> ui_items = ic_items.OfType<UIElement>().ToList();

                        // Only UIElements whose Visibility is Visible count, so 3 buttons with one
                        // Collapsed give 2.
                        if (ui_items.Count > 0)
                            items_count = ui_items.Count(item => item.Visibility == Visibility.Visible);
                    } // if
                } // else if

                // A non-string parameter goes through Convert.ToInt32, so a boxed 2 or 2.0 works.
                // A string that fails TryParse leaves comparee null, which is read as 0.
                if (str == null)
                    comparee = System.Convert.ToInt32(parameter);
                else if (Int32.TryParse(str, out int x_comparee))
                    comparee = x_comparee;
            } // if

            return (items_count > comparee.GetValueOrDefault());
        } // Convert

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => null;
    } // CVRT_ItemsToBool
} // RENDALOR.UI.WPF.Converters
