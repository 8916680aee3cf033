/*
 * Shows an element only when an ItemsControl, or a bare ItemCollection, has more countable items
 * than the integer ConverterParameter. A missing or unparseable parameter counts as 0. ConvertBack
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_ItemsVisibilityToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ItemCollection item_collection = value as ItemCollection;
            int items_count = 0;
            int? comparee = null;

            if (item_collection == null)
            {
                // A value that is neither an ItemCollection nor an ItemsControl with items
                // collapses at once, before the parameter is read.
                if (!(value is ItemsControl items_control) || !items_control.HasItems)
                    return Visibility.Collapsed;

                item_collection = items_control.Items;
            } // if

            if (parameter != null)
            {
                String str = parameter as String;

                if (str == null)
                    comparee = System.Convert.ToInt32(parameter);
                else if (Int32.TryParse(str, out int x_comparee))
                    comparee = x_comparee;
            } // if

            List<UIElement> ui_items = item_collection.OfType<UIElement>().ToList();

            // If any item is a UIElement, only visible UIElements count and other items are
            // ignored. For example, 4 panels with 2 Collapsed and parameter 1 give 2 > 1, so
            // Visible.
            if (ui_items.Count > 0)
                items_count = ui_items.Count(item => item.Visibility == Visibility.Visible);
            else
                items_count = item_collection.Count;

            if (items_count <= comparee.GetValueOrDefault())
                return Visibility.Collapsed;

            return Visibility.Visible;
        } // Convert

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => null;

    } // CVRT_ItemsVisibilityToVisibility
} // RENDALOR.UI.WPF.Converters
