/*
 * Sets up a display-only bar plot. Every interactive modifier except zoom-extents is off, user
 * zoom is disabled on the static viewport, and both axes are hidden. The axes are realigned so the
 * value axis runs horizontally, which lays the bars out sideways. A small Y padding keeps the
 * outermost bars off the plot edges.
 */
using Plotter.Enums;
using Plotter.ViewModel.RenderableSeries;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;

namespace Plotter.ViewModel.Plots.BarCharts;

public class HorizontalStackedBarChartViewModel : BaseSinglePlotViewModel {

    #region Constructor
    public HorizontalStackedBarChartViewModel(double xMin, double xMax) : base(0, Guid.NewGuid(), false) {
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

        // DisableUserZoom keeps the viewport fixed even though zoom-extents remains enabled.
        ViewportManager = new StaticViewportManager(xMin, xMax) {
            DisableUserZoom = true
        };

        RenderableSeriesViewModels = new ObservableCollection<TrignoStackedBarChartRenderableSeriesViewModel>();

        XAxisVisibleRange = new DoubleRange(xMin, xMax);
        XAxisVisibility = Visibility.Collapsed;
        YAxisVisibility = Visibility.Collapsed;
        ZoomPanExecuteOn = ExecuteOn.MouseLeftButton;
        ZoomPanXyDirection = XyDirection.XYDirection;
        YAxisId = PlotId.ToString();
        MouseEventGroupName = "compChart" + PlotId.ToString();
        // Placing the Y axis on top and the X axis on the right rotates the chart, so categories
        // run vertically and bar lengths run horizontally.
        YAxisAlignment = AxisAlignment.Top;
        XAxisAlignment = AxisAlignment.Right;

        // Pads 5% of the Y span on each side; for example, data spanning 0 to 100 is shown from -5
        // to 105.
        YAxisGrowBy = new DoubleRange(0.05, 0.05);
    }
    #endregion
    /// <summary>
    /// Getter-only, so the collection is created once in the constructor and is never replaced.
    /// </summary>
    public ObservableCollection<TrignoStackedBarChartRenderableSeriesViewModel> RenderableSeriesViewModels {
        get;
    }
}
