/*
 * Code-behind for the metrics table user control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for MasterBridgeMetricsTableView.xaml
    /// </summary>
    public partial class MasterBridgeMetricsTableView : UserControl
    {
        public MasterBridgeMetricsTableView()
        {
            InitializeComponent();
        }
    }
}
