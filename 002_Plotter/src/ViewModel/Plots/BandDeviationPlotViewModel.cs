/*
 * Builds a single-axis chart model that draws a shaded deviation band behind a mean line. The data
 * constructor first runs the parameterless one for the interaction and axis settings. It then
 * turns the deviation tuples into a two-value band series and the mean tuples into a line series,
 * and adds both to RenderableSeriesViewModels, band first. Finally it sets the visible X range and
 * the viewport from the mean data. The public setters restyle those series later by finding the
 * first series of each type in the collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Plotter.Enums;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Data.Model;

namespace Plotter.ViewModel.Plots;

public class BandDeviationPlotViewModel : BaseSinglePlotViewModel{
    
    /// <summary>
    /// The data constructor adds the band first and the line second; the lookup helpers match by
    /// type, not by position.
    /// </summary>
    public ObservableCollection<IRenderableSeriesViewModel> RenderableSeriesViewModels { get; }
    /// <summary>
    /// Default styling used only when the data constructor builds the series; the public setters
    /// change the series, never these fields.
    /// </summary>
    private Color _defaultLineColor = Color.FromArgb(255, 109, 183, 97);
    private Color _defaultBandColor = Colors.Gray;
    private Color _defaultBandTraceColor = Colors.Transparent;
    private double _defaultBandOpacity = 0.5;
    
    
    /// <summary>
    /// Uses plot index 0 and a fresh Guid. The wheel zooms along X only, rubber-band zoom covers
    /// both axes, Y can be dragged and panned, and zoom-pan is off.
    /// </summary>
    public BandDeviationPlotViewModel() : base(0, Guid.NewGuid() ){
        IsCursorModifierEnabled = false;
        IsMouseWheelZoomEnabled = true;
        IsRubberZoomEnabled = true;
        IsRubberZoomXAxisOnly = false;
        IsYDragEnabled = true;
        IsYPanEnabled = true;
        IsZoomExtentsEnabled = true;
        IsZoomPanEnabled = false;
        MouseWheelZoomActionType = SciChart.Charting.ActionType.Zoom;
        MouseWheelZoomXyDirection = SciChart.Charting.XyDirection.XDirection;
        XAxisVisibility = System.Windows.Visibility.Collapsed;
        ZoomPanExecuteOn = SciChart.Charting.ChartModifiers.ExecuteOn.MouseLeftButton;
        ZoomPanXyDirection = SciChart.Charting.XyDirection.XYDirection;
        // The y axis id and mouse event group name both come from PlotId, and the data constructor
        // gives each series the same YAxisId so both bind to this plot's axis.
        YAxisId = PlotId.ToString();
        MouseEventGroupName = PlotId.ToString();
        XAxisMajorBands = false;
        XAxisMajorGridlines = false;
        XAxisMinorGridlines = false;

        RenderableSeriesViewModels = new ObservableCollection<IRenderableSeriesViewModel>();
        UpperBorderVisible = false;
        // XAxisVisibility was set to Collapsed above; this later assignment leaves the axis
        // Visible.
        XAxisVisibility = System.Windows.Visibility.Visible;
    }

    /// <summary>
    /// realValues must hold at least one point, since First and Last throw on an empty list; an
    /// empty deviation list just gives an empty band.
    /// </summary>
    public BandDeviationPlotViewModel(List<(double Index, double Mean)> realValues, List<(double index, (double Up,double Down) deviation)> deviation) : this(){
        var upper = new XyyDataSeries<double>();
        foreach (var items in deviation){
            var (index, (up, down)) = items;
            // Each entry adds one band point at its index carrying Up then Down, e.g. (3, (1.2,
            // 0.8)) gives x 3 with values 1.2 and 0.8.
            upper.Append(index,[up,down]);
        }
        // Both fills share one color and both strokes are transparent, so the band shows as one
        // region at half opacity with no outline.
        var bandList = new BandRenderableSeriesViewModel(){
            DataSeries = upper, 
            YAxisId = YAxisId,
            Opacity = _defaultBandOpacity,
            Stroke = _defaultBandTraceColor,
            StrokeY1 = _defaultBandTraceColor,
            Fill = _defaultBandColor,
            FillY1 = _defaultBandColor,
        };

        var line = new XyDataSeries<double>();
        foreach (var (index, mean) in realValues){
            line.Append(index,mean);
        }

        // Each line series gets its own new random ChannelGuid, unrelated to PlotId.
        var realList = new TrignoChannelRenderableSeriesViewModel(){
            ChannelGuid = Guid.NewGuid(), 
            DataSeries = line,
            YAxisId = YAxisId,
            Stroke = _defaultLineColor
        };
    
        RenderableSeriesViewModels.Add(bandList);
        RenderableSeriesViewModels.Add(realList);
    
        // The range spans the first to the last mean index in list order, e.g. indices 0 to 250
        // give DoubleRange(0, 250). Data running exactly 0 to 10 hits the base setter's special
        // case, and that first range is not stored.
        var start = realValues.First().Item1;
        var end = realValues.Last().Item1;
    
        XAxisVisibleRange = new DoubleRange(start, end);
        // Only this constructor assigns ViewportManager, so PlotSurface throws on instances built
        // with the parameterless one.
        ViewportManager = new WindowedViewportManager(end);
    }
    
    /// <summary>
    /// Sets the opacity of the deviation band.
    /// </summary>
    /// <param name="opacity">The opacity to set to the band.</param>
    public void SetBandOpacity(double opacity){
        var current = GetBandRenderableSeries();
        var band = current.model;
        // When no band series exists, the helper hands back an unattached instance and nothing is
        // changed.
        if (current.isFound) band.Opacity = opacity;
    }
    /// <summary>
    /// Sets the color of the deviation band's trace.
    /// </summary>
    /// <param name="color">The color to set to the deviation band's trace.</param>
    public void SetBandTraceColor(Color color){
        var current = GetBandRenderableSeries();
        var  band = current.model;
        if (current.isFound){
            band.Stroke = color;
            band.StrokeY1 = color;
        }
    }
    /// <summary>
    /// Sets the color of the deviation band.
    /// </summary>
    /// <param name="color">The color to set to the band.</param>
    public void SetBandFillColor(Color color){
        var current = GetBandRenderableSeries();
        var band = current.model;
        if (current.isFound){
            band.Fill = color;
            band.FillY1 = color;
        }
    }
    
    /// <summary>
    /// Changes only the stroke of the first line series; does nothing if there is none.
    /// </summary>
    public void SetLineColor(Color color){
        var current = GetLineRenderableSeries();
        var line = current.model;
        if (current.isFound){
            line.Stroke = color;
        }
    }
    /// <summary>
    /// Checks if the <see cref="BandRenderableSeriesViewModel"/> is found and returns it if it exists, otherwise a new instance is returned.
    /// </summary>
    /// <returns>A tuple containing the <see cref="BandRenderableSeriesViewModel"/> and a boolean indicating whether it was found.</returns>
    private (BandRenderableSeriesViewModel model, bool isFound)GetBandRenderableSeries(){
        // The fallback instance is never added to the collection, which is why every caller checks
        // isFound before writing.
        var bandRs = RenderableSeriesViewModels.Where(rs => rs is BandRenderableSeriesViewModel);
        return bandRs.Any() ? (bandRs.First() as BandRenderableSeriesViewModel, true) : (new BandRenderableSeriesViewModel(),false);
    }
    
    private (TrignoChannelRenderableSeriesViewModel model, bool isFound)GetLineRenderableSeries(){
        var lineRs = RenderableSeriesViewModels.Where(rs => rs is TrignoChannelRenderableSeriesViewModel);
        return lineRs.Any() ? (lineRs.First() as TrignoChannelRenderableSeriesViewModel, true) : (new TrignoChannelRenderableSeriesViewModel(),false);
    }
}
