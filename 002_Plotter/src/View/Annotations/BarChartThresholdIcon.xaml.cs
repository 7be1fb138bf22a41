/*
 * UserControl code-behind whose constructor loads its visual tree from paired XAML.
 */
using System.Windows.Controls;

namespace Plotter.View.Annotations
{
    public partial class BarChartThresholdIcon : UserControl
    {
        public BarChartThresholdIcon()
        {
            InitializeComponent();
        }
    }
}
