/*
 * Code-behind for a SciChart surface that shows one plot and rebuilds its Y axis, bar-chart X
 * ticks and tooltip from the view model. With the parameterless constructor, each DataContext
 * change runs SetAxes and then SetTooltip. The other constructor sets the grid row, the render
 * priority, three editing and marker modifiers and the view model directly. On Loaded, a
 * SingleSurfacePlotViewModel is asked for its initial range, and the context-menu handler records
 * where the menu opened.
 */
using Plotter.View.Plots.XAxes;
using Plotter.View.Plots.YAxes;
using Plotter.ViewModel.PlotModifiers;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.Plots.BarCharts;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Events;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.Plots
{
    public partial class SingleSurfacePlot
    {
        /// <summary>
        /// Bar-chart view model currently subscribed to the Y axis range event; it is null when the
        /// context is not a bar chart.
        /// </summary>
        private BarChartPlotViewModel _barChart;
        /// <summary>
        /// Tooltip modifier added by SetTooltip, kept so the next context change can remove it.
        /// </summary>
        private TooltipModifier _tooltipModifier;

        public SingleSurfacePlot()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            plotSurface.RenderPriority = SciChart.Charting.Visuals.RenderPriority.Normal;   // initial render priority
        }

        public SingleSurfacePlot(SingleSurfacePlotViewModel dataContext, int rowIndex, RenderPriority renderPriority)
        {
            // Grid.SetRow places this control in the given row of a parent Grid.
            Grid.SetRow(this, rowIndex);

            InitializeComponent();
            plotSurface.RenderPriority = renderPriority; // correct render priority
            // The three modifiers go in at indices 0, 1 and 2, ahead of those declared in markup.
            // ReceiveHandledEvents lets the point editor see mouse events that another modifier
            // has already handled.
            ChartModifiers.ChildModifiers.Insert(0, new LinePointEditModifier() { ReceiveHandledEvents = true });
            ChartModifiers.ChildModifiers.Insert(1, new MouseOverLinePointModifier());
            ChartModifiers.ChildModifiers.Insert(2, new MarkersTooltipModifier());

            // The axis panel templates come from this control's resources, which exist only after
            // InitializeComponent has loaded the markup.
            DataContext = dataContext;
            dataContext.LeftAxesPanelTemplate = (ItemsPanelTemplate)Resources["defaultAxesPanelTemplate"];
            dataContext.RightAxesPanelTemplate = (ItemsPanelTemplate)Resources["defaultAxesPanelTemplate"];
        }

        /// <summary>
        /// Throws InvalidCastException if the surface's X axis is not a SingleSurfacePlotXAxis.
        /// </summary>
        public SingleSurfacePlotXAxis XAxis => (SingleSurfacePlotXAxis)plotSurface.XAxis;

        private void SetAxes()
        {
            // Does nothing unless the context is a BaseSinglePlotViewModel.
            if (DataContext is BaseSinglePlotViewModel vm)
            {
                vm.LeftAxesPanelTemplate = (ItemsPanelTemplate)Resources["defaultAxesPanelTemplate"];
                vm.RightAxesPanelTemplate = (ItemsPanelTemplate)Resources["defaultAxesPanelTemplate"];

                vm.ViewportManager.AttachSciChartSurface(plotSurface);

                // Add a single Y axis at index 0 to the surface.
                plotSurface.YAxes.Clear();
                // The surface ends with exactly one Y axis. Its Id, title, alignment, GrowBy and
                // visibility come from the view model, and all grid lines, bands and ticks are
                // off, so only labels are drawn.
                var yAxes = plotSurface.YAxes;
                yAxes.Add(new SingleSurfacePlotYAxis()
                {
                    Id = vm.YAxisId,
                    Width = 45,
                    AxisTitle = vm.YAxisTitle,
                    FontSize = 12,
                    TitleFontSize = 12,
                    GrowBy = vm.YAxisGrowBy,
                    DrawLabels = true,
                    AxisAlignment = vm.YAxisAlignment,
                    DrawMinorGridLines = false,
                    DrawMinorTicks = false,
                    DrawMajorGridLines = false,
                    DrawMajorBands = false,
                    DrawMajorTicks = false,
                    Visibility = vm.YAxisVisibility,
                });
                // Making it the primary YAxis is what the range-event lines below act on.
                plotSurface.YAxis = plotSurface.YAxes[0];

                // The stored bar chart is cleared here, so a context that is not a bar chart
                // leaves _barChart null.
                if (_barChart != null)
                {
                    plotSurface.YAxis.VisibleRangeChanged -= _barChart.YAxis_OnVisibleRangeChanged;
                    _barChart = null;
                }

                switch (vm)
                {
                    // Bar chart plot.
                    case BarChartPlotViewModel plot:
                        {
                            _barChart = plot;

                            // Fixed deltas of 1 with AutoTicks off put a tick at each whole X
                            // value, for example 0, 1 and 2 for three bars, instead of letting the
                            // axis choose the spacing.
                            plotSurface.XAxis.MajorDelta = 1;
                            plotSurface.XAxis.MinorDelta = 1;
                            plotSurface.XAxis.AutoTicks = false;
                            plotSurface.XAxis.DrawMajorGridLines = false;
                            plotSurface.XAxis.DrawMinorGridLines = false;

                            // Subscribe to visible range changed event.
                            plotSurface.YAxis.VisibleRangeChanged += _barChart.YAxis_OnVisibleRangeChanged;
                        }
                        break;
                }
            }
        }

        private void SetTooltip()
        {
            // The previous tooltip is removed first, so repeated context changes never stack
            // tooltip modifiers.
            if (_tooltipModifier != null)
            {
                ChartModifiers.ChildModifiers.Remove(_tooltipModifier);
                _tooltipModifier = null;
            }
            if (DataContext is BaseSinglePlotViewModel { ApplyPlotTooltip: true })
            {
                _tooltipModifier = new TooltipModifier { TooltipUsageMode = TooltipUsageMode.SingleTooltip };
                // Index 0 puts it before the other modifiers in the group.
                ChartModifiers.ChildModifiers.Insert(0, _tooltipModifier);
            }
        }
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetAxes();
            SetTooltip();
        }

        public double ContextMenuSpawnPoint { get; private set; }
        private void ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Stores the cursor's horizontal position when the menu opened, readable afterwards
            // through ContextMenuSpawnPoint.
            ContextMenuSpawnPoint = e.CursorLeft;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to the visual tree, so
            // SetInitialMinMax may run more than once.
            if (DataContext is SingleSurfacePlotViewModel plotVm)
            {
                plotVm.SetInitialMinMax();
            }
        }
    }
}
