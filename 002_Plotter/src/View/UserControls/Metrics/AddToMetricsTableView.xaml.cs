/*
 * Code-behind for a user control whose layout and behaviour come from its XAML; the constructor
 * only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Plotter.View.UserControls.Metrics
{
    /// <summary>
    /// Interaction logic for AddToMetricsTableView.xaml
    /// </summary>
    public partial class AddToMetricsTableView : UserControl
    {
        public AddToMetricsTableView()
        {
            InitializeComponent();
        }
    }
}
