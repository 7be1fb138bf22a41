/*
 * Code-behind for a WPF user control whose constructor only creates the content described in its
 * XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab.PlotConfiguration
{
    /// <summary>
    /// Interaction logic for CustomWindowsView.xaml
    /// </summary>
    public partial class CustomWindowsView : UserControl
    {
        public CustomWindowsView()
        {
            InitializeComponent();
        }
    }
}
