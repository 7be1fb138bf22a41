/*
 * UserControl code-behind that only loads its visual tree from the matching XAML on construction.
 */
using System.Windows.Controls;

namespace Plotter.View.Annotations
{
    public partial class BarChartThresholdIcon2 : UserControl
    {
        public BarChartThresholdIcon2()
        {
            InitializeComponent();
        }
    }
}
