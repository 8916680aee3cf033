/*
 * Code-behind for a worker screen user control whose constructor only loads its XAML; it carries
 * no attribute.
 */
using RENDALOR.UI.Attributes;
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Applications.Workers
{
    /// <summary>
    /// Logique d'interaction pour V_MultiStepWorkerScreen.xaml
    /// </summary>
    public partial class V_MultiStepWorkerScreen : UserControl
    {
        public V_MultiStepWorkerScreen()
        {
            // Creates the elements declared in the XAML, so it must run before any code uses them.
            InitializeComponent();
        }


    }
}
