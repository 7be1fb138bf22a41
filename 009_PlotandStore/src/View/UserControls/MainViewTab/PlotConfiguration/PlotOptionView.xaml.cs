/*
 * Code-behind for a WPF user control; the constructor just calls InitializeComponent to build its
 * markup-defined content.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab.PlotConfiguration
{
    /// <summary>
    /// Interaction logic for PlotOptionView.xaml
    /// </summary>
    public partial class PlotOptionView : UserControl
    {
        public PlotOptionView()
        {
            InitializeComponent();
        }
    }
}
