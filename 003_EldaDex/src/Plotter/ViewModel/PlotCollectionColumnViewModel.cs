/*
 * Stacks plots vertically in one column view and counts both the stacked plots and the single
 * charts it holds. Adding a plot after the first hides the x axis on the bottom chart of the
 * previous last plot and rebuilds that plot's rows, so only the lowest plot keeps an axis.
 * ClearPlots resets both counts together with the view's children.
 */
using System.Linq;
using EldaDex.Plotter.View;
using Plotter.View.Plots;
using Plotter.ViewModel.Plots;

namespace EldaDex.Plotter.ViewModel
{
    internal class PlotCollectionColumnViewModel
    {
        private int _plotCount;

        public int NumberOfSinglePlots { get; private set; } = 0;

        public PlotCollectionColumnViewModel()
        {
            _plotCount = 0;
            View = new PlotCollectionColumnView { DataContext = this };
        }

        public PlotCollectionColumnView View { get; }

        public void AddPlot(CustomStackedPlot plot)
        {
            // The post-increment tests the count before this add: the first add sees 0 and skips,
            // and every later add hides the previous axis.
            if (_plotCount++ != 0)
            {
                var stackedPlots = View.Plots.Children;
                // Relies on the last child being a CustomStackedPlot whose DataContext is a
                // CustomStackedPlotViewModel.
                var previousStackedPlot = GetStackedPlotViewModel(stackedPlots[^1] as CustomStackedPlot);
                previousStackedPlot.Plots.Last().XAxisVisibility = System.Windows.Visibility.Collapsed;

                previousStackedPlot.SetRowDefinitions();
            }

            var newStackedPlot = GetStackedPlotViewModel(plot);

            var numberOfCharts = newStackedPlot.NumberOfCharts;
            // Example: adding stacked plots with 3 charts and then 2 charts gives 5.
            NumberOfSinglePlots += numberOfCharts;
            View.AddPlot(plot, numberOfCharts);
        }

        public void ClearPlots()
        {
            _plotCount = 0;
            NumberOfSinglePlots = 0;
            View.Plots.Children.Clear();
        }

        /// <summary>
        /// Non-plot children are skipped. Unlike AddPlot, this hides the axis on every chart and
        /// also clears ShowXAxis.
        /// </summary>
        public void RemoveXAxisFromColumn()
        {
            foreach (var child in View.Plots.Children)
            {
                if (child is not CustomStackedPlot plot)
                {
                    continue;
                }

                var stackedPlot = GetStackedPlotViewModel(plot);

                foreach (var singlePlot in stackedPlot.Plots)
                {
                    singlePlot.XAxisVisibility = System.Windows.Visibility.Collapsed;
                    singlePlot.ShowXAxis = false;
                }

                stackedPlot.SetRowDefinitions();
            }
        }

        public void ResetPlotSizes()
        {
            // Dispatcher.Invoke runs the reset on the view's thread and blocks the caller until it
            // finishes.
            View.Dispatcher.Invoke(() => View.ResetPlotSizes());
        }

        private BaseStackedPlotViewModel GetStackedPlotViewModel(CustomStackedPlot plot) =>
            (plot.DataContext as CustomStackedPlotViewModel).PlotViewModel;
    }
}
