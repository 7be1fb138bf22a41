/*
 * Code-behind for a header filter control; its constructor only loads the XAML markup that defines
 * it.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Plotter.View.UserControls.Metrics
{
    /// <summary>
    /// Interaction logic for MetricsHeaderFilter.xaml
    /// </summary>
    public partial class MetricsHeaderFilter : UserControl
    {
        public MetricsHeaderFilter()
        {
            InitializeComponent();
        }
    }
}
