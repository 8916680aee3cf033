/*
 * Wraps the grid declared in the XAML and gives the wrapper three column operations: append a
 * bound text column, rename a column, and remove a column by position.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using RENDALOR.UI.WPF.Helpers;
using RENDALOR.UI.WPF.ViewModels.Catalogs;
using System.Windows.Data;

namespace RENDALOR.UI.WPF.Views.Catalogs
{
    /// <summary>
    /// Interaction logic for V_Catalog.xaml
    /// </summary>
    public partial class V_Catalog : UserControl
    {
        /// <summary>
        /// Assigned once in the constructor; every column method below acts on this grid.
        /// </summary>
        public DataGrid DataGrid { get; private set; }

        public V_Catalog()
        {
            InitializeComponent();
            // The grid the column methods act on is the one the XAML names catalogContent.
            DataGrid = catalogContent;
        }

        // ---------
        // Methods.
        // ---------

        public void AddTextColumn(string propertyName, string path, IValueConverter converter)
        {
            // The header text is what the wrapper later compares against property aliases, so it
            // must match the alias for a filter to show.
            DataGridTextColumn column = new DataGridTextColumn
            {
                Header = propertyName,
                Binding = new Binding(path) { Converter = converter },
                Width = new DataGridLength(1.0, DataGridLengthUnitType.Auto),
            };
            DataGrid.Columns.Add(column);
        }

        internal void RenameColumn(int index, string name)
        {
            // Indexing throws ArgumentOutOfRangeException when the position is outside the current
            // columns.
            DataGridColumn column = DataGrid.Columns[index];
            column.Header = name;
            // Only column 2 has its width reset to Auto on rename; other renamed columns keep
            // their width.
            if (index == 2)
            {
                column.Width = new DataGridLength(1.0, DataGridLengthUnitType.Auto);
            }
        }

        public void RemoveColumn(int index)
        {
            DataGrid.Columns.RemoveAt(index);
        }
    }
}
