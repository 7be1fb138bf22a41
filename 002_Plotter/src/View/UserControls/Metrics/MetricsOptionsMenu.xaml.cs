/*
 * Code-behind for an options menu control; its constructor only loads the XAML markup that defines
 * it.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Plotter.View.UserControls.Metrics
{
    /// <summary>
    /// Interaction logic for MetricsOptionsMenu.xaml
    /// </summary>
    public partial class MetricsOptionsMenu : UserControl
    {
        public MetricsOptionsMenu()
        {
            InitializeComponent();
        }
    }
}
