/*
 * Sets up a single bar-chart plot with a new Guid id. The mouse wheel pans horizontally,
 * rubber-band zoom works on both axes, the Y axis can be dragged and panned, and zoom-extents is
 * enabled while the cursor is off. A static viewport is pinned to the given X bounds, and the X
 * axis is hidden.
 */
using Plotter.Enums;
using Plotter.ViewModel.RenderableSeries;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;

namespace Plotter.ViewModel.Plots.BarCharts;

public class BasicBarChartViewModel : BaseSinglePlotViewModel {

    #region Constructor
    public BasicBarChartViewModel(double xMin, double xMax, bool upperBorderVis = false) : base(0, Guid.NewGuid(), upperBorderVis) {
        IsCursorModifierEnabled = false;
        IsMouseWheelZoomEnabled = true;
        IsRubberZoomEnabled = true;
        IsRubberZoomXAxisOnly = false;
        IsYDragEnabled = true;
        IsYPanEnabled = true;
        IsZoomExtentsEnabled = true;
        IsZoomPanEnabled = false;

        // With ActionType.Pan the wheel scrolls the view instead of zooming it, and only along X.
        MouseWheelZoomActionType = ActionType.Pan;
        MouseWheelZoomXyDirection = XyDirection.XDirection;

        // The viewport manager later supplies YAxisRange to the derived bar chart's configuration
        // events.
        ViewportManager = new StaticViewportManager(xMin, xMax);

        RenderableSeriesViewModels = new ObservableCollection<TrignoBarChartRenderableSeriesViewModel>();

        XAxisVisibleRange = new SciChart.Data.Model.DoubleRange(xMin, xMax);
        XAxisVisibility = Visibility.Collapsed;
        ZoomPanExecuteOn = ExecuteOn.MouseLeftButton;
        ZoomPanXyDirection = XyDirection.XYDirection;
        // Deriving the axis id and the mouse-event group from PlotId gives each instance its own Y
        // axis and keeps its mouse interactions from syncing with other plots.
        YAxisId = PlotId.ToString();
        MouseEventGroupName = "barMouseEvents" + PlotId.ToString();
    }
    #endregion
    public ObservableCollection<TrignoBarChartRenderableSeriesViewModel> RenderableSeriesViewModels {
        get; set;
    }
}
