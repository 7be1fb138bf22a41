/*
 * A stripe chart plot locked to a fixed X range. The constructor turns off the cursor, wheel zoom,
 * rubber-band zoom, Y drag and Y pan, and leaves zoom-to-extents on. It pins the viewport to
 * xMin..xMax with a static Y and hides the Y axis. The Y axis id and the mouse event group name
 * are built from PlotId, so each instance keeps its own axis and mouse group.
 */
using Plotter.Enums;
using Plotter.ViewModel.Abstract;
using Plotter.ViewModel.Annotations;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.ViewportManagers;
using System;
using System.Collections.ObjectModel;

namespace Plotter.ViewModel.Plots.StripeCharts
{
    public class StripeChartPlotViewModel : BaseSinglePlotViewModel
    {
        #region Constructors

        public StripeChartPlotViewModel(double xMin, double xMax) : base(0, Guid.NewGuid(), false)
        {
            IsCursorModifierEnabled = false;
            IsMouseWheelZoomEnabled = false;
            IsRubberZoomEnabled = false;
            IsRubberZoomXAxisOnly = false;
            IsYDragEnabled = false;
            IsYPanEnabled = false;
            IsZoomExtentsEnabled = true;
            IsZoomPanEnabled = false;

            MouseWheelZoomActionType = ActionType.Pan;
            MouseWheelZoomXyDirection = XyDirection.XDirection;

            // The viewport keeps X to the given limits and holds Y static, so stripe bands do not
            // rescale.
            ViewportManager = new StaticViewportManager(xMin, xMax)
            {
                IsStaticY = true
            };

            // The collection starts empty and its setter is private, so callers fill this same
            // instance in place.
            RenderableSeriesViewModels = new ObservableCollection<TrignoStripeChartRenderableSeriesViewModel>();
            XAxisVisibleRange = new DoubleRange(xMin, xMax);
            XAxisVisibility = System.Windows.Visibility.Visible;
            YAxisVisibility = System.Windows.Visibility.Collapsed;
            ZoomPanExecuteOn = ExecuteOn.MouseLeftButton;
            ZoomPanXyDirection = XyDirection.XYDirection;

            YAxisId = PlotId.ToString();
            MouseEventGroupName = "stripe" + PlotId.ToString();
        }

        #endregion Constructors

        #region Properties

        public ObservableCollection<TrignoStripeChartRenderableSeriesViewModel> RenderableSeriesViewModels { get; private set; }

        #endregion Properties
    }
}
