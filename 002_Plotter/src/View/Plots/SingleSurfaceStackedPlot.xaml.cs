/*
 * Stacked-plot host that places the given SingleSurfacePlot into its container panel once the
 * markup is loaded.
 */
using System.Windows.Controls;

namespace Plotter.View.Plots
{
    /// <summary>
    /// Interaction logic for SingleSurfaceStackedPlot.xaml
    /// </summary>
    public partial class SingleSurfaceStackedPlot : BaseStackedPlot
    {
        public SingleSurfaceStackedPlot(SingleSurfacePlot plot)
        {
            InitializeComponent();
            plotContainer.Children.Add(plot);
        }
    }
}
