/*
 * Wraps a UniformBaseStackedPlotViewModel as a custom stacked plot and exposes it with its
 * concrete type through PlotViewModel.
 */
namespace Plotter.ViewModel.Plots
{
    public class UniformCustomStackedPlotViewModel : CustomStackedPlotViewModel
    {
        public UniformCustomStackedPlotViewModel(UniformBaseStackedPlotViewModel plotViewModel) : base(plotViewModel)
        {
            PlotViewModel = plotViewModel;
        }

        public UniformBaseStackedPlotViewModel PlotViewModel { get; }
    }
}
