/*
 * ItemsControl code-behind whose constructor only loads its XAML definition.
 */
using System.Windows.Controls;

namespace Plotter.View.Annotations
{
    public partial class PlotLegend : ItemsControl
    {
        public PlotLegend()
        {
            InitializeComponent();
        }
    }
}
