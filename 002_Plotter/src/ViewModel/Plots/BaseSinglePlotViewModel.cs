/*
 * Holds the layout and interaction state that a single-y-axis plot exposes: axis ids, titles,
 * alignment, visibility, gridlines, zoom, pan and drag switches, and the visible X range. The
 * constructor passes the id and PlotType.Line to GenericPlot. It then seeds the index, an empty
 * annotation collection, the border visibility, bottom and left axis alignment, the y growth and
 * tooltip off. Most setters go through SetProperty, but PlotIndex, Annotations, YAxisId,
 * YAxisTitle, YAxisGrowBy, ViewportManager, MaxFrameRate and MouseEventGroupName write their field
 * directly. PlotSurface works only after a ViewportManager attached to a surface has been
 * assigned.
 */
using System.Windows;
using System.Windows.Controls;
using Plotter.Enums;
using Plotter.ViewModel.Abstract;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using System.Collections.ObjectModel;
 
namespace Plotter.ViewModel.Plots;

/// <summary>
/// Applied to specify that the plot has a single y-axis.
/// </summary>
public abstract class BaseSinglePlotViewModel:GenericPlot{
    #region Private Members
    //** Fields for Layout properties that are not inherited from the base class **
    private string _yAxisId;
    private string _yAxisTitle;
    private int _plotIndex;
    private bool _upperBorderVisible;

    private ObservableCollection<IAnnotationViewModel> _annotations;
    private bool _isMouseWheelZoomEnabled;
    private bool _isRubberZoomEnabled;
    private bool _isYDragEnabled;
    private bool _isYPanEnabled;
    private bool _isZoomPanEnabled;
    private bool _shouldAlwaysShowXAxis;
    private bool _contextMenuVisibility;
    private bool _xAxisMajorGridlines;
    private bool _xAxisMinorGridlines;
    private bool _xAxisMajorBands;
    private bool _applyPlotTooltip;
    private ActionType _mouseWheelZoomActionType;
    private XyDirection _mouseWheelZoomXyDirection;
    /// <summary>
    /// Stays null until the setter stores its first range.
    /// </summary>
    private IRange _xAxisVisibleRange;
    private Visibility _xAxisVisibility;
    private Visibility _yAxisVisibility;
    private ExecuteOn _zoomPanExecuteOn;
    private XyDirection _zoomPanXyDirection;
    private ItemsPanelTemplate _leftAxesPanelTemplate;
    private ItemsPanelTemplate _rightAxesPanelTemplate;
    private string _xAxisTitle;
    /// <summary>
    /// Starts as the shared group name "main" until a subclass replaces it, as
    /// BandDeviationPlotViewModel does with its PlotId.
    /// </summary>
    private string _mouseEventGroupName = "main"; 
    /// <summary>
    /// Nullable cap starting at 100; the setter accepts any value, including null, without checks.
    /// </summary>
    private int? _maxFrameRate = 100;
    private AxisAlignment _xAxisAlignment;
    private AxisAlignment _yAxisAlignment;
    /// <summary>
    /// Read by PlotSurface through its ParentSurface; nothing in this class assigns it.
    /// </summary>
    private CustomViewportManager _viewportManager;
    private DoubleRange _yAxisGrowBy;

    #endregion
    #region Public Properties
    public int? MaxFrameRate{
        get => _maxFrameRate;
        set => _maxFrameRate = value;
    }
    public string MouseEventGroupName
    {
        get => _mouseEventGroupName;
        protected set => _mouseEventGroupName = value;
    }
    #endregion
    /// <summary>
    /// Initializes members to specify a subplot with a single Y-axis.
    /// </summary>
    /// <param name="plotIndex">The index of a plot inside the <see cref="Plotter.ViewModel.Line.AnimatedLinePlotViewModel"/>.</param>
    /// <param name="plotId">Unique plot identifier</param>
    /// <param name="upperBorderVisible"> The visibility of the plot's upper border.</param>
    public BaseSinglePlotViewModel(int plotIndex, Guid plotId, bool upperBorderVisible = true) : base (plotId, PlotType.Line){
        PlotIndex = plotIndex;
        // BaseLinePlotViewModel replaces this collection with another empty one through the
        // protected setter.
        Annotations = new ObservableCollection<IAnnotationViewModel>();
        UpperBorderVisible = upperBorderVisible;
        XAxisAlignment = AxisAlignment.Bottom;
        YAxisAlignment = AxisAlignment.Left;
        
        // Min 0 and Max 0.1 growth fractions: under SciChart's GrowBy convention a y data span of
        // 0 to 50 gains nothing below and 5 above.
        YAxisGrowBy = new DoubleRange(0, 0.1);
        ApplyPlotTooltip = false;
    }

    public bool UpperBorderVisible
    {
        get => _upperBorderVisible;
        set => SetProperty(ref _upperBorderVisible, value);
    }
    
    public int PlotIndex
    {
        get => _plotIndex;
        // Protected setters here and on Annotations, YAxisId, IsRubberZoomXAxisOnly and
        // IsZoomExtentsEnabled let only subclasses change these after construction.
        protected set => _plotIndex = value;
    }
    public ObservableCollection<IAnnotationViewModel>Annotations{
        get => _annotations;
        protected set => _annotations = value;
    }
    /// <summary>
    /// Plain auto-property, so changes bypass SetProperty, unlike the zoom switches around it.
    /// </summary>
    public bool IsCursorModifierEnabled { get; set; }

    public bool IsMouseWheelZoomEnabled
    {
        get => _isMouseWheelZoomEnabled;
        set => SetProperty(ref _isMouseWheelZoomEnabled, value);
    }

    public bool IsRubberZoomEnabled
    {
        get => _isRubberZoomEnabled;
        set => SetProperty(ref _isRubberZoomEnabled, value);
    }

    public bool IsRubberZoomXAxisOnly
    {
        get;
        protected set;
    }

    public bool IsYDragEnabled
    {
        get => _isYDragEnabled;
        set => SetProperty(ref _isYDragEnabled, value);
    }

    public bool IsYPanEnabled
    {
        get => _isYPanEnabled;
        set => SetProperty(ref _isYPanEnabled, value);
    }

    public bool IsZoomExtentsEnabled { get; protected set; }

    public bool IsZoomPanEnabled
    {
        get => _isZoomPanEnabled;
        set => SetProperty(ref _isZoomPanEnabled, value);
    }

    public bool ApplyPlotTooltip
    {
        get => _applyPlotTooltip;
        set => SetProperty(ref _applyPlotTooltip, value);
    }

    public ActionType MouseWheelZoomActionType
    {
        get => _mouseWheelZoomActionType;
        set => SetProperty(ref _mouseWheelZoomActionType, value);
    }

    public XyDirection MouseWheelZoomXyDirection
    {
        get => _mouseWheelZoomXyDirection;
        set => SetProperty(ref _mouseWheelZoomXyDirection, value);
    }

    /// <summary>
    /// Assigned without SetProperty; PlotSurface reads whatever instance is current.
    /// </summary>
    public CustomViewportManager ViewportManager
    {
        get => _viewportManager;
        set => _viewportManager = value;
    }
    /// <summary>
    /// One-shot flag for XAxisVisibleRange, false until the first range of exactly 0 to 10 arrives.
    /// </summary>
    private bool HasSetVR = false;
    public IRange XAxisVisibleRange
    {
        get => _xAxisVisibleRange;
        set 
        {

            // IRange is an interface, so this compares references, and a new range object with the
            // same bounds still goes on to the checks below.
            if (_xAxisVisibleRange != value)
            {
                // Trace: the first range of exactly 0 to 10 only sets HasSetVR and keeps the old
                // value, and any later 0 to 10 range is stored. Any other range, e.g. 0 to 250, is
                // stored at once and leaves the flag untouched, so a 0 to 10 range arriving after
                // it is still dropped the first time.
                if (value.AsDoubleRange().Min == 0 && value.AsDoubleRange().Max == 10)
                {
                    if (HasSetVR)
                    {
                        SetProperty(ref _xAxisVisibleRange, value);
                    }
                    else { 
                        HasSetVR = true; 
                    }
                }
                else
                {
                    SetProperty(ref _xAxisVisibleRange, value);
                }
            }
        }
    }
    
    public Visibility XAxisVisibility
    {
        get => _xAxisVisibility;
        set => SetProperty(ref _xAxisVisibility, value);
    }

    public Visibility YAxisVisibility
    {
        get => _yAxisVisibility;
        set => SetProperty(ref _yAxisVisibility, value);
    }

    public ExecuteOn ZoomPanExecuteOn
    {
        get => _zoomPanExecuteOn;
        set => SetProperty(ref _zoomPanExecuteOn, value);
    }

    public XyDirection ZoomPanXyDirection
    {
        get => _zoomPanXyDirection;
        set => SetProperty(ref _zoomPanXyDirection, value);
    }

    public ItemsPanelTemplate LeftAxesPanelTemplate
    {
        get => _leftAxesPanelTemplate;
        set => SetProperty(ref _leftAxesPanelTemplate, value);
    }

    public ItemsPanelTemplate RightAxesPanelTemplate
    {
        get => _rightAxesPanelTemplate;
        set => SetProperty(ref _rightAxesPanelTemplate, value);
    }

    public bool ContextMenuVisibility
    {
        get => _contextMenuVisibility;
        set => SetProperty(ref _contextMenuVisibility, value);
    }

    public string XAxisTitle
    {
        get => _xAxisTitle;
        set => SetProperty(ref _xAxisTitle, value);
    }

    public bool XAxisMajorBands
    {
        get => _xAxisMajorBands;
        set => SetProperty(ref _xAxisMajorBands, value);
    }

    public bool XAxisMinorGridlines
    {
        get => _xAxisMinorGridlines;
        set => SetProperty(ref _xAxisMinorGridlines, value);
    }

    public bool XAxisMajorGridlines
    {
        get => _xAxisMajorGridlines;
        set => SetProperty(ref _xAxisMajorGridlines, value);
    }

    public AxisAlignment XAxisAlignment
    {
        get => _xAxisAlignment;
        set => SetProperty(ref _xAxisAlignment, value);
    }

    public AxisAlignment YAxisAlignment
    {
        get => _yAxisAlignment;
        set => SetProperty(ref _yAxisAlignment, value);
    }

    public string YAxisId
    {
        get => _yAxisId;
        protected set => _yAxisId = value;
    }

    public string YAxisTitle
    {
        get => _yAxisTitle;
        set => _yAxisTitle = value;
    }
    public DoubleRange YAxisGrowBy
    {
        get => _yAxisGrowBy;
        set => _yAxisGrowBy = value;
    }

    public ISciChartSurface PlotSurface
    {
        get
        {
            // Throws InvalidOperationException when either the manager or its ParentSurface is
            // null.
            if (ViewportManager != null && ViewportManager.ParentSurface != null)
            {
                return ViewportManager.ParentSurface;
            }

            throw new InvalidOperationException("Plot Surface or Viewport Manager has not been initialized.");
        }
    }
}
