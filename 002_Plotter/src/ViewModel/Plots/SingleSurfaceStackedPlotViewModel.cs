/*
 * A stacked plot that draws every row on one shared chart surface. The constructor creates the
 * single plot at index 0 and wraps its view, so rows exist only as separate Y axes on that plot.
 * Setting NumberOfCharts picks a row panel template from the view's resources and adds one Y axis
 * per row. Annotations and renderable series always go to Plots[0], whatever plot index is passed,
 * and legends are placed by row as a fraction of the surface height.
 */
using Plotter.Model;
using Plotter.ViewModel.Abstract;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.ViewportManagers;
using Plotter.View.Plots.YAxes;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Events;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Plotter.View.Plots;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.Plots;
using Plotter.Enums;

namespace Plotter.ViewModel.Plots
{
    public class SingleSurfaceStackedPlotViewModel : BaseStackedPlotViewModel
    {
        #region Fields

        /// <summary>
        /// Row count. It starts at 0 and changes only through the NumberOfCharts setter.
        /// </summary>
        private int _numberOfCharts;

        #endregion Fields

        #region Constructors

        public SingleSurfaceStackedPlotViewModel(string name, string plotTitle, CustomViewportManager viewportManager, PlotFactory plotFactory) : base(name, plotTitle, viewportManager, plotFactory)
        {
            _numberOfCharts = 0;
            // AddPlotToStack(0) runs before the view is built because the view is given that
            // plot's view. Plots[0] is the plot every member below reads and writes.
            View = new SingleSurfaceStackedPlot(AddPlotToStack(0).View)
            {
                DataContext = this,
            };
            Plots[0].XAxisVisibility = Visibility.Visible;
        }

        #endregion Constructors

        #region Properties

        public override int NumberOfCharts
        {
            get => _numberOfCharts;

            set
            {
                var plot = Plots[0];

                _numberOfCharts = value;

                // The resource key is the count followed by "row", so 3 looks up "3row". The same
                // template serves both the left and the right axis panels.
                var rowsTemplate = (ItemsPanelTemplate)View.Resources[$"{_numberOfCharts}row"];
                plot.LeftAxesPanelTemplate = rowsTemplate;
                plot.RightAxesPanelTemplate = rowsTemplate;

                // The setter adds one new axis per row and removes none. Axes go on every second
                // grid row: 0, 2, 4 and so on.
                for (int i = 0; i < _numberOfCharts; i++)
                {
                    SingleSurfacePlotYAxis yAxis = CreateNewYAxis(i);

                    plot.AddYAxis(yAxis);
                    Grid.SetRow(yAxis, i * 2);
                }
            }
        }

        #endregion Properties

        #region Methods

        public override void AddAllPlotsToStack()
        {
        }

        public override void SetRowDefinitions()
        {
        }

        protected override void AddAnnotationToPlot(int plotIndex, IAnnotationViewModel annotation)
        {
            Plots[0].Annotations.Add(annotation);
        }

        public override void RemoveAnnotationFromPlot(int plotIndex, Func<IEnumerable<IAnnotationViewModel>, IAnnotationViewModel> getAnnotationToRemove)
        {
            var plot = Plots[0];

            var annotations = plot.Annotations;
            // The caller's selector picks from the single plot's annotations. A null result
            // removes nothing.
            IAnnotationViewModel toRemove = getAnnotationToRemove.Invoke(annotations);

            // Plot controls are detached from the plot first, then removed from the collection
            // like any other annotation.
            if (toRemove is PlotControlsAnnotationViewModel plotControls)
            {
                plot.RemovePlotControls(plotControls);
            }

            if (toRemove is not null)
            {
                annotations.Remove(toRemove);
            }
        }

        protected override void ApplyRenderableSeriesToPlot(int plotIndex, List<IRenderableSeriesViewModel> renderableSeriesList)
        {
            foreach (var renderableSeries in renderableSeriesList)
            {
                Plots[0].RenderableSeriesViewModels.Add(renderableSeries);
            }
        }

        /// <summary>Creates the legend for a row, placed at the row's y-coordinate.</summary>
        /// <param name="rowIndex">The index of row for which the legend is created.</param>
        /// <returns>The legend for the specified row index.</returns>
        protected override PlotLegendViewModel CreateNewPlotLegend(int rowIndex)
        {
            // With 4 charts, row 2 gives 2 * (1 / 4) = 0.5; row 0 is set to 0 directly.
            return new PlotLegendViewModel
            {
                PlotIndex = rowIndex,
                Y1 = rowIndex == 0 ? 0.0 : (rowIndex * (1d / NumberOfCharts)),
            };
        }

        #endregion Methods
    }
}
