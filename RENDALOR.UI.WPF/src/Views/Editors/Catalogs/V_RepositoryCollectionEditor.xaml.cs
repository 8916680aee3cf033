/*
 * Code-behind for the V_RepositoryCollectionEditor.xaml user control, tagged with the
 * View.RepositoryCollectionEditor name; all content comes from the markup.
 */
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Views.Editors.Primitives;
using RENDALOR.UI.Composition;

namespace RENDALOR.UI.WPF.Views.Editors.Catalogs
{
    /// <summary>
    /// Interaction logic for V_RepositoryCollectionEditor.xaml
    /// </summary>
    [Navigation(nameof(View.RepositoryCollectionEditor))]
    public partial class V_RepositoryCollectionEditor : UserControl
    {
        public V_RepositoryCollectionEditor() : base()
        {
            // Creates the elements declared in the XAML for this instance.
            InitializeComponent();
        }
    }
}
