/*
 * Gives toolbar subcategory names a hidden rank by prefixing them with zero-width spaces, so a
 * fixed set of category names carries an order while looking unchanged. GetOrderedSubcategoryName
 * strips any such prefix from its input, then looks the plain name up in a table built with
 * OrderName; names missing from the table come back stripped but unranked.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <summary>
    /// Manages the sorting and ploacemente of different HALCORE components or any other component at the toolbar level.
    /// </summary>
    public static class ToolbarManager
    {
        internal const char InvisibleChar = '\u200B';
        internal const string InvisibleString = "\u200B";
        public static string GetOrderedSubcategoryName(string name)
        {
            if (name == null) return "";
            // Stripping first means an already ranked name gives the same result as its plain
            // form, so calling this twice never stacks prefixes.
            name = name.Replace(InvisibleString, "");
            if (string.IsNullOrEmpty(name)) return "";

            if (Subcategories.TryGetValue(name, out string s)) return s;
            return name;
        }
        /// <summary>
        /// The prefix holds 51 - order zero-width spaces: order 0 gets 51 and order 49 gets 2. An
        /// order above 51 gives a negative count, which the string constructor rejects.
        /// </summary>
        public static string OrderName(this string name, int order) => string.Join("", new string(InvisibleChar, 50 - order + 1)) + name;
        /// <summary>
        /// Keys are plain names matched case-insensitively under the invariant culture; the ranks
        /// used are 0 to 8 and 46 to 49.
        /// </summary>
        private static readonly Dictionary<string, string> Subcategories = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            { Toolbar.CategoryName_Internal, Toolbar.CategoryName_Internal.OrderName(49)},
            { Toolbar.CategoryName_Cell, Toolbar.CategoryName_Cell.OrderName(0)},
            { Toolbar.CategoryName_Geometry, Toolbar.CategoryName_Geometry.OrderName(1)},
            { Toolbar.CategoryName_Motion, Toolbar.CategoryName_Motion.OrderName(2)},
            { Toolbar.CategoryName_Programming, Toolbar.CategoryName_Programming.OrderName(3)},
            { Toolbar.CategoryName_Simulation, Toolbar.CategoryName_Simulation.OrderName(4)},
            { Toolbar.CategoryName_Control, Toolbar.CategoryName_Control.OrderName(5)},
            { Toolbar.CategoryName_Monitoring, Toolbar.CategoryName_Monitoring.OrderName(6)},
            { Toolbar.CategoryName_Maintenance, Toolbar.CategoryName_Maintenance.OrderName(7)},
            { Toolbar.CategoryName_Process, Toolbar.CategoryName_Process.OrderName(8)},
            { Toolbar.CategoryName_Utilities, Toolbar.CategoryName_Utilities.OrderName(46)},
            { Toolbar.CategoryName_Units, Toolbar.CategoryName_Units.OrderName(47)},
            { Toolbar.CategoryName_Documentation, Toolbar.CategoryName_Documentation.OrderName(48)},
        };
        public static bool ShowParameters => true;
    }
}
