/*
 * Code-behind for a WPF user control whose constructor does no more than load its XAML-declared
 * element tree.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for PlotConfigurationTabView.xaml
    /// </summary>
    public partial class PlotConfigurationTabView : UserControl
    {
        public PlotConfigurationTabView()
        {
            InitializeComponent();
        }
    }
}
