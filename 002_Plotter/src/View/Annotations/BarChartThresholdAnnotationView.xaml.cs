/*
 * StackPanel code-behind that builds its content from the paired XAML during construction.
 */
using System.Windows.Controls;

namespace Plotter.View.Annotations
{
    public partial class BarChartThresholdAnnotationView : StackPanel
    {
        public BarChartThresholdAnnotationView()
        {
            InitializeComponent();
        }
    }
}
