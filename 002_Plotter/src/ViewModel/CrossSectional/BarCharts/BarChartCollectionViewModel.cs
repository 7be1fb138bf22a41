/*
 * Shows one current value per channel as a vertical bar and recolours each bar against one or two
 * user-set Y thresholds. The public constructor records the channels and ids, then
 * InitializeCommonProperties builds one single-point data series per channel, and CreatePlot
 * builds the plot, the threshold controls, one bar series per channel, the legend and the title.
 * Each bar's palette provider shares a BarChartThresholdTracker with the thresholds dictionary.
 * DisplayValues and UpdateAllThresholds refresh those trackers from NumberValues and the two
 * threshold fields, then redraw. The control-annotation handlers and the draggable threshold lines
 * change those fields, and ThresholdChanged reports every change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Plotter.Enums;
using Plotter.Events;
using Plotter.Model;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Plots.BarCharts;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Extensions;
using SciChart.Data.Model;
using System.Linq;
using System.Windows;

namespace Plotter.ViewModel.CrossSectional.BarCharts
{
    public class BarChartCollectionViewModel : CrossSectionalDataViewModel
    {
        /// <summary>
        /// Created once in CreatePlot, before any threshold line exists; UpdateAllThresholds and
        /// CreateThresholdsFromConfiguration dereference it, so they need CreatePlot to have run.
        /// </summary>
        private BarChartThresholdControlsAnnoatationViewModel controlsAnnotation;
        protected string[] barColors;
        /// <summary>
        /// Scratch value that each caller sets just before CreateThreshold1Annotation or
        /// CreateThreshold2Annotation reads it as the new line's starting Y.
        /// </summary>
        private double initialThresholdValue = 5;
        /// <summary>
        /// Used both as each bar's DataPointWidth and in CreatePlot's X-range math, so changing it
        /// changes both.
        /// </summary>
        protected double barWidth = 0.9;
        protected double barSpacing = 0.1;
        private EditableHorizontalLineViewModel Threshold1Annotation;
        private EditableHorizontalLineViewModel Threshold2Annotation;
        private bool _titleVisible;
        private bool _threshold1Init = false;
        private bool _threshold2Init = false;
        /// <summary>
        /// The two threshold fields hold NaN while a threshold is off; BarChartThresholdTracker
        /// treats NaN as "not set".
        /// </summary>
        private double _threshold1;
        private double _threshold2;
        /// <summary>
        /// One series per channel id, each drawing a single bar; filled by FillChannelIds and
        /// rewritten by DisplayValues.
        /// </summary>
        protected Dictionary<Guid, UniformXyDataSeries<double>> displayData;
        /// <summary>
        /// Per-channel trackers, each also held by that channel's palette provider, so updating an
        /// entry here changes how that bar is filled.
        /// </summary>
        private Dictionary<Guid, BarChartThresholdTracker> thresholds;

        public List<IPlotterChannel> Channels { get; private set; }
        public bool TitleVisible
        {
            get { return _titleVisible; }
            set => SetProperty(ref _titleVisible, value);
        }

        public bool CreateLegend { get; set; } = true;

        private BarChartPlotViewModel _plotViewModel;
        public BarChartPlotViewModel PlotViewModel
        {
            get { return _plotViewModel; }
            set { _plotViewModel = value; }
        }
        public string YAxisTitle
        {
            get
            {
                return PlotViewModel.YAxisTitle;
            }
            set
            {
                PlotViewModel.YAxisTitle = value;
            }
        }
        /// <summary>
        /// Becomes true only after both line annotations have been created, and stays true when
        /// they are later hidden.
        /// </summary>
        public bool AreThresholdsInitialized => (_threshold1Init && _threshold2Init);

        private string YAxisId => PlotViewModel.YAxisId;

        public event EventHandler<PlotterPlotConfigurationChangedEventArgs> ThresholdChanged;


        /// <summary>
        /// Order matters: ChannelIds must be filled before InitializeCommonProperties, which builds
        /// one series per id, and that must come before CreatePlot, which sizes the X range from
        /// displayData.Count and binds each series to a bar.
        /// </summary>
        public BarChartCollectionViewModel(List<IPlotterChannel> chans, string plotTitle, string[] colors, Guid plotId, List<double> yThresholds)
            : this(plotId)
        {
            barColors = colors;
            PlotTitle = plotTitle;

            Channels = chans;
            // PlotId keeps the plotId supplied by the caller.
            // CreatePlot then passes this id to the plot view model.
            PlotId = plotId;

            foreach (IPlotterChannel c in chans)
            {
                ChannelIds.Add(c.Guid);
            }
            InitializeCommonProperties();
            CreatePlot();
        }
        protected BarChartCollectionViewModel(Guid plotId) : base(plotId, PlotType.VerticalBarChart)
        {

        }

        public void InitializeCommonProperties()
        {
            _threshold1 = double.NaN;
            _threshold2 = double.NaN;
            displayData = new Dictionary<Guid, UniformXyDataSeries<double>>();
            thresholds = new Dictionary<Guid, BarChartThresholdTracker>();
            FillChannelIds();

            // The title annotation is added later by CreatePlotTitle only when this is true, that
            // is, when PlotTitle is neither null nor empty.
            TitleVisible = (PlotTitle.IsNullOrEmpty() == false);
        }


        public override void SetValue(Guid chanId)
        {

        }

        /// <summary>
        /// Puts each channel's latest NumberValues entry at X = 1. The tracker is updated before
        /// the redraw request so the palette provider sees the new flag state for the new value.
        /// Every id in ChannelIds needs an entry in displayData, thresholds and NumberValues.
        /// </summary>
        public void DisplayValues()
        {
            // This will be a collection of all data plotted on this model, each with a single value
            foreach (Guid chanid in ChannelIds)
            {

                // Clear and resetting XStart move the bar to X = 1, inside the range CreatePlot
                // set up around 1.
                displayData[chanid].Clear(false);
                displayData[chanid].XStart = 1;
                displayData[chanid].XStep = 1;
                displayData[chanid].Append(NumberValues[chanid]);
                thresholds[chanid].UpdateThreshold(NumberValues[chanid], _threshold1, _threshold2);
                displayData[chanid].Append(double.NaN); // this makes the bars a bit thiner
                displayData[chanid].InvalidateParentSurface(RangeMode.None);
            }
        }

        /// <summary>
        /// displayData.Add throws if ChannelIds holds the same id twice. The initial XStart is the
        /// channel's index, but DisplayValues later moves every bar to X = 1.
        /// </summary>
        protected void FillChannelIds()
        {
            // This will be a collection of all data plotted on this model, each with a single value
            foreach (Guid chanid in ChannelIds)
            {

                UniformXyDataSeries<double> d = new UniformXyDataSeries<double>(0, (UniformDataDistributionArgs<double>)null)
                {
                    XStart = ChannelIds.IndexOf(chanid),
                };
                d.Append(0);
                displayData.Add(chanid, d);

                NumberValues.Add(chanid, 0);
            }
        }

        /// <summary>
        /// The visible X range centres on 1, where DisplayValues places bars, with a margin that
        /// shrinks as channels are added. For 1 channel the buffer is 0.2, giving 1 − 0.45 − 0.2 =
        /// 0.35 to 1.65. For 3 channels it is 0.1, giving 0.45 to 1.55. From 5 channels on,
        /// Math.Max keeps it at 0.
        /// </summary>
        protected void CreatePlot()
        {
            double xSpanBuffer = Math.Max(0, 0.2 - (0.05 * (displayData.Count - 1)));

            double xMin = 1 - barWidth * 0.5 - xSpanBuffer;
            double xMax = 1 + barWidth * 0.5 + xSpanBuffer;
            PlotViewModel = new BarChartPlotViewModel(xMin, xMax, false)
            {
                PlotId = PlotId
            };
            // Takes the unit of the first channel only, so Channels must not be empty.
            PlotViewModel.YAxisTitle = Channels[0].Unit;


            // The controls annotation must exist before any threshold line, because each line
            // creation calls UpdateAllThresholds, which writes to it.
            CreateThresholdControlsAnnotation();

            CreatePlotEntities();
        }

        /// <summary>
        /// ApplyRenderableSeriesToPlot must run first: CreatePlotLegend looks up each channel's
        /// renderable series, and the trackers it creates are what UpdateAllThresholds refreshes.
        /// </summary>
        protected void CreatePlotEntities()
        {
            ApplyRenderableSeriesToPlot();
            if (CreateLegend)
                CreatePlotLegend();
            CreatePlotTitle();
        }

        /// <summary>
        /// Reads initialThresholdValue, so the caller must set it first, and hooks the drag event
        /// so later moves update _threshold1. Both parts of the line's annotation pair go on the
        /// plot. CreateThreshold2Annotation does the same for the second line.
        /// </summary>
        private void CreateThreshold1Annotation()
        {

            Threshold1Annotation = new EditableHorizontalLineViewModel(PlotViewModel.YAxisId, initialThresholdValue, Color.FromArgb(0xFF, 0xFF, 0xA5, 0x00));// Orange
            _threshold1 = initialThresholdValue;
            Threshold1Annotation.YValueChangedEvent += OnThreshold1Changed;
            (HorizontalLineAnnotationViewModel, EditableAxisIndicatorViewModel) editablelinetuple = Threshold1Annotation.GetAnnotations();
            HorizontalLineAnnotationViewModel line1 = editablelinetuple.Item1;
            EditableAxisIndicatorViewModel line1AxisLabel = editablelinetuple.Item2;
            PlotViewModel.Annotations.Add(line1);
            PlotViewModel.Annotations.Add(line1AxisLabel);
            UpdateAllThresholds();
        }
        private void CreateThreshold2Annotation()
        {
            Threshold2Annotation = new EditableHorizontalLineViewModel(PlotViewModel.YAxisId, initialThresholdValue, Color.FromArgb(0xFF, 0xFF, 0xA5, 0x00));// Orange
            _threshold2 = initialThresholdValue;
            Threshold2Annotation.YValueChangedEvent += OnThreshold2Changed;

            (HorizontalLineAnnotationViewModel, EditableAxisIndicatorViewModel) editablelinetuple = Threshold2Annotation.GetAnnotations();
            HorizontalLineAnnotationViewModel line2 = editablelinetuple.Item1;
            EditableAxisIndicatorViewModel line2AxisLabel = editablelinetuple.Item2;
            PlotViewModel.Annotations.Add(line2);
            PlotViewModel.Annotations.Add(line2AxisLabel);
            UpdateAllThresholds();
        }

        private void CreateThresholdControlsAnnotation()
        {
            BarChartThresholdControlsAnnoatationViewModel controls = new BarChartThresholdControlsAnnoatationViewModel()
            {
                YAxisId = PlotViewModel.YAxisId
            };
            controls.ClearThreshold += ClearThreshold;
            controls.ToggleThreshold1 += ToggleThreshold1;
            controls.ToggleThreshold2 += ToggleThreshold2;
            // This is only a starting value; UpdateAllThresholds overwrites it on every threshold
            // change.
            controls.Threshold1IsLower = true;
            PlotViewModel.Annotations.Add(controls);
            controlsAnnotation = controls;
        }
        /// <summary>
        /// Turns on two-threshold mode. A line that does not exist yet is created at one third or
        /// two thirds of the visible Y range; for a range of 0 to 30 that gives 10 and 20. A line
        /// that already exists is shown again at its last position. With both lines new,
        /// ThresholdChanged can fire three times: once from each creation and once at the end.
        /// </summary>
        private void ToggleThreshold2(object sender, EventArgs e)
        {
            if (!_threshold1Init)
            {
                initialThresholdValue = (PlotViewModel.ViewportManager.YAxisRange.Diff / 3) + PlotViewModel.ViewportManager.YAxisRange.Min;
                _threshold1Init = true;
                CreateThreshold1Annotation();
            }
            else
            {
                Threshold1Annotation.IsHidden = false;
                _threshold1 = Threshold1Annotation.Y1.ToDouble();
            }

            if (!_threshold2Init)
            {
                initialThresholdValue = ((PlotViewModel.ViewportManager.YAxisRange.Diff) * 2) / 3 + PlotViewModel.ViewportManager.YAxisRange.Min;
                _threshold2Init = true;
                CreateThreshold2Annotation();
            }
            else
            {
                Threshold2Annotation.IsHidden = false;
                _threshold2 = Threshold2Annotation.Y1.ToDouble();
            }

            UpdateAllThresholds();

        }

        /// <summary>
        /// Turns on single-threshold mode. A new first line starts at the middle of the visible Y
        /// range, for example 15 for 0 to 30. An existing one is shown again where it was left.
        /// </summary>
        private void ToggleThreshold1(object sender, EventArgs e)
        {
            if (!_threshold1Init)
            {
                initialThresholdValue = (PlotViewModel.ViewportManager.YAxisRange.Diff / 2) + PlotViewModel.ViewportManager.YAxisRange.Min;
                _threshold1Init = true;
                CreateThreshold1Annotation();
            }
            else
            {
                Threshold1Annotation.IsHidden = false;
                _threshold1 = Threshold1Annotation.Y1.ToDouble();
            }

            // The second line may never have been created, so it is hidden only when it exists.
            // Its value is set to NaN either way, so trackers compare against one threshold.
            if (Threshold2Annotation is EditableHorizontalLineViewModel)
            {
                Threshold2Annotation.IsHidden = true;
            }
            _threshold2 = double.NaN;
            UpdateAllThresholds();
        }

        public void CreateThresholdsFromConfiguration(double value)
        {
            if (!_threshold1Init)
            {
                _threshold1Init = true;
                initialThresholdValue = value;
                CreateThreshold1Annotation();
                controlsAnnotation.IsSingleSelected = true;
            }
            else if (!_threshold2Init)
            {
                _threshold2Init = true;
                initialThresholdValue = value;
                CreateThreshold2Annotation();
                controlsAnnotation.IsDoubleSelected = true;
            }
            return;
        }

        private void OnToggleThreshold(EditableHorizontalLineViewModel anno)
        {

            anno.IsHidden = !anno.IsHidden;
            if (Threshold1Annotation is null || Threshold1Annotation.IsHidden)
            {
                _threshold1 = double.NaN;
            }
            else
            {
                _threshold1 = Threshold1Annotation.Y1.ToDouble();
            }
            if (Threshold2Annotation is null || Threshold2Annotation.IsHidden)
            {
                _threshold2 = double.NaN;
            }
            else
            {
                _threshold2 = Threshold2Annotation.Y1.ToDouble();
            }
            UpdateAllThresholds();
            PlotViewModel.RenderableSeriesViewModels[0].DataSeries.InvalidateParentSurface(RangeMode.None);
            return;
        }
        /// <summary>
        /// Every threshold change goes through here: it updates the controls' ordering flag,
        /// re-evaluates every tracker, requests a redraw of each bar, and raises ThresholdChanged
        /// with both values, NaN meaning off.
        /// </summary>
        private void UpdateAllThresholds()
        {
            // Comparisons with NaN are false, so Threshold1IsLower becomes false whenever either
            // threshold is off. With 3 and 7 it becomes true.
            if (_threshold1 < _threshold2)
            {
                controlsAnnotation.Threshold1IsLower = true;
            }
            else
            {
                controlsAnnotation.Threshold1IsLower = false;
            }

            foreach (var tracker in thresholds)
            {
                tracker.Value.UpdateThreshold(NumberValues[tracker.Key], _threshold1, _threshold2);
            }
            // Each renderable series added here is a TrignoBarChartRenderableSeriesViewModel; any
            // other type in this collection would make the loop cast throw.
            foreach (TrignoBarChartRenderableSeriesViewModel bar in PlotViewModel.RenderableSeriesViewModels)
            {
                bar.DataSeries.InvalidateParentSurface(RangeMode.None);
            }

            ThresholdChanged?.Invoke(this, new PlotterPlotConfigurationChangedEventArgs(PlotterPlotConfigurationChangedEventArgs.Action.YThresholdListChanged)
            {
                ChangedPlotGuid = PlotId,
                NewRange = (_threshold1, _threshold2),
            });
        }

        /// <summary>
        /// Only the upper bound is clamped: with a visible maximum of 50, dragging the line to 60
        /// writes 50 back to the annotation before it is stored in _threshold1. OnThreshold2Changed
        /// does the same for the second line.
        /// </summary>
        private void OnThreshold1Changed(object sender, EventArgs e)
        {
            var ann = sender as EditableHorizontalLineViewModel;
            if (sender is not null)
            {
                if ((double)ann.Y1 > PlotViewModel.ViewportManager.YAxisRange.Max)
                {
                    ann.Y1 = PlotViewModel.ViewportManager.YAxisRange.Max;
                }
                _threshold1 = ann.Y1.ToDouble();
                UpdateAllThresholds();
            }
        }
        private void OnThreshold2Changed(object sender, EventArgs e)
        {
            var ann = sender as EditableHorizontalLineViewModel;
            if (sender is not null)
            {
                if ((double)ann.Y1 > PlotViewModel.ViewportManager.YAxisRange.Max)
                {
                    ann.Y1 = PlotViewModel.ViewportManager.YAxisRange.Max;
                }
                _threshold2 = ann.Y1.ToDouble();
                UpdateAllThresholds();
            }
        }


        private void CreatePlotTitle()
        {
            if (TitleVisible)
            {
                PlotTitleViewModel plotTitle = new PlotTitleViewModel(PlotTitle)
                {
                    YAxisId = PlotViewModel.YAxisId
                };
                PlotViewModel.Annotations.Add(plotTitle);
            }
        }

        /// <summary>
        /// Hides whichever lines exist and turns both thresholds off. Each tracker then becomes
        /// inactive, and every bar is drawn with its full ThresholdBrush.
        /// </summary>
        private void ClearThreshold(object sender, EventArgs e)
        {
            if (Threshold1Annotation is not null)
            {
                Threshold1Annotation.IsHidden = true;
            }
            if (Threshold2Annotation is not null)
            {
                Threshold2Annotation.IsHidden = true;
            }
            _threshold1 = double.NaN;
            _threshold2 = double.NaN;
            UpdateAllThresholds();
        }

        private NumericAxisViewModel CreateNewYAxis()
        {
            // Y axis
            NumericAxisViewModel yAxis = new NumericAxisViewModel();
            yAxis.Id = YAxisId;
            yAxis.FontSize = 8;
            yAxis.TitleFontSize = 8;
            yAxis.DrawLabels = true;
            yAxis.AxisAlignment = AxisAlignment.Left;
            yAxis.DrawMinorGridLines = false;
            yAxis.DrawMinorTicks = false;
            yAxis.DrawMajorGridLines = true;
            yAxis.DrawMajorBands = false;
            yAxis.DrawMajorTicks = false;
            yAxis.AutoRange = AutoRange.Never;

            yAxis.VisibleRangeLimitMode = RangeClipMode.Max;
            yAxis.VisibleRangeLimit = new DoubleRange(0, 0);
            return yAxis;
        }

        /// <summary>
        /// Colours cycle through barColors by channel index: with 5 channels and 3 colours, the
        /// fourth channel reuses the first colour. ColorConverter throws on a colour string it
        /// cannot parse.
        /// </summary>
        protected void ApplyRenderableSeriesToPlot()
        {
            foreach (Guid chanid in ChannelIds)
            {
                int colorIndex = ChannelIds.IndexOf(chanid);
                BarChartPaletteProvider barColorer;
                if (barColors is null || barColors.IsEmpty())
                {
                    barColorer = new BarChartPaletteProvider(Brushes.Azure);
                }
                else
                {
                    barColorer = new BarChartPaletteProvider(new SolidColorBrush((Color)ColorConverter.ConvertFromString(barColors[colorIndex % barColors.Length])));
                }
                // The same tracker object is stored in thresholds and in the palette provider.
                // That is how UpdateAllThresholds and DisplayValues change the fill used when the
                // bar is drawn.
                barColorer.Tracker = CreateNewThresholdTracker(chanid);

                // Each channel gets its own StackedGroupId, so its bar is grouped apart from the
                // others even though all bars share X = 1.
                TrignoBarChartRenderableSeriesViewModel r = new TrignoBarChartRenderableSeriesViewModel
                {
                    StackedGroupId = chanid.ToString(),
                    Spacing = barSpacing,
                    YAxisId = PlotViewModel.YAxisId,
                    StrokeThickness = 1,
                    Stroke = SetStrokeColor(),
                    DataPointWidth = barWidth,
                    DataSeries = displayData[chanid],
                    ChannelGuid = chanid,
                    StyleKey = "ToolTipSeriesStyle",
                    PaletteProvider = barColorer,
                };
                PlotViewModel.RenderableSeriesViewModels.Add(r);
            }
        }

        /// <summary>
        /// Returns a light grey stroke when the Theme resource is "LightMode" and a dark grey one
        /// otherwise.
        /// </summary>
        private Color SetStrokeColor()
        {
            if ((string)Application.Current.Resources["Theme"] == "LightMode")
                return Color.FromArgb(255, 233, 233, 233);
            else
                return Color.FromArgb(255, 38, 38, 38);
        }

        /// <summary>
        /// A repeated call for the same channel replaces the stored tracker. After that, only the
        /// newest tracker receives updates, and a palette provider still holding the old one no
        /// longer changes.
        /// </summary>
        protected BarChartThresholdTracker CreateNewThresholdTracker(Guid chanId)
        {
            if (thresholds.ContainsKey(chanId))
            {
                thresholds.Remove(chanId);
            }
            BarChartThresholdTracker tracker = new BarChartThresholdTracker();
            thresholds.Add(chanId, tracker);
            return tracker;
        }


        /// <summary>
        /// Once the base update has run, the Y axis is fixed to a static range sized from the data.
        /// </summary>
        public override void UpdatePost()
        {
            base.UpdatePost();

            InitializeStaticViewport();
        }

        public void ResetYAxis()
        {
            (PlotViewModel.ViewportManager as StaticViewportManager).EndUserZooming();
        }

        #region Legend
        /// <summary>
        /// Legend colours use the same modulo rule as the bars, so they match while Channels and
        /// ChannelIds stay in the same order. First() throws if a channel has no renderable series,
        /// so the bar series must be added before this runs.
        /// </summary>
        protected virtual void CreatePlotLegend()
        {
            PlotLegendViewModel legend = new PlotLegendViewModel(PlotViewModel.YAxisId);

            int colorIndex = 0;
            foreach (IPlotterChannel chan in Channels)
            {

                var xyrs = PlotViewModel.RenderableSeriesViewModels.Where(rs => rs.ChannelGuid == chan.Guid).First();

                legend.LegendLabels.Add(new PlotLegendChannelLabelViewModel(chan.Guid, chan.Name, xyrs)
                {
                    Color = GetChannelColorForLegend(colorIndex)
                });
                colorIndex++;
            }
            legend.IsExpanded = Visibility.Visible;
            PlotViewModel.Annotations.Add(legend);
        }

        private SolidColorBrush GetChannelColorForLegend(int channelIndex)
        {
            if (barColors is null || barColors.IsEmpty())
            {
                return Brushes.Azure;
            }
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(barColors[channelIndex % barColors.Length]));
        }

        #endregion

        #region Viewport

        private void InitializeStaticViewport()
        {
            // set Y range
            if (PlotViewModel.ViewportManager is StaticViewportManager staticViewportManager)
            {
                staticViewportManager.IsStaticY = true;
                double yMax = dataDepot.GetYMax(ChannelIds);

                // Leaves 10 % headroom above the largest value: a yMax of 20 gives an upper limit
                // of 22.
                staticViewportManager.StaticYUpperLimit = yMax + (yMax * 0.1);

            }
        }
        #endregion
    }

    #region Threshold Tracking
    /// <summary>
    /// Supplies each bar's fill from its tracker: the full brush when the value is flagged or no
    /// threshold is active, and a half-opacity copy when a threshold is active but the value is not
    /// flagged.
    /// </summary>
    public class BarChartPaletteProvider : IFillPaletteProvider
    {
        public BarChartThresholdTracker Tracker;
        public BarChartPaletteProvider(Brush defaultFill)
        {
            // The brush is cloned before its opacity is lowered, because WPF's predefined brushes
            // such as Brushes.Azure are frozen and would throw if modified.
            Brush newFill = defaultFill.Clone();
            newFill.Opacity = .5;
            ThresholdBrush = defaultFill;
            DefaultFill = newFill;
        }

        // IFillPaletteProvider
        public Brush DefaultFill { get; set; }

        // Threshold brush
        public Brush ThresholdBrush { get; set; }

        public void OnBeginSeriesDraw(IRenderableSeries rSeries)
        {

        }

        /// <summary>
        /// Tracker must be assigned before the first draw; ApplyRenderableSeriesToPlot sets it
        /// right after creating the provider.
        /// </summary>
        public Brush OverrideFillBrush(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            if (Tracker.IsFlagged || !Tracker.IsThresholdActive)
            {
                return ThresholdBrush;
            }
            return DefaultFill;
        }
    }
    /// <summary>
    /// IsThresholdActive says whether any threshold is set, and IsFlagged says whether the current
    /// value meets the threshold rule.
    /// </summary>
    public class BarChartThresholdTracker
    {
        public bool IsFlagged;
        public bool IsThresholdActive { get; set; }
        /// <summary>
        /// With both values NaN, nothing is active or flagged. With one value, a reading at or
        /// above it is flagged. With two values, the reading must fall inside the inclusive band
        /// between them, in either order.
        /// </summary>
        public void UpdateThreshold(double currentValue, double value1, double value2)
        {
            if (double.IsNaN(value1) && double.IsNaN(value2))
            {
                IsFlagged = false;
                IsThresholdActive = false;
                return;
            }

            double threshold_1;
            double threshold_2;
            if (double.IsNaN(value2))
            {
                threshold_1 = value1;
                IsFlagged = (currentValue >= threshold_1);
            }
            else if (double.IsNaN(value1))
            {
                threshold_1 = value2;
                IsFlagged = (currentValue >= threshold_1);
            }
            else
            {
                // The two values are sorted so callers can pass them in any order. For example, 10
                // and 3 give a band of 3 to 10.
                if (value1 > value2)
                {
                    threshold_1 = value2;
                    threshold_2 = value1;
                }
                else
                {
                    threshold_1 = value1;
                    threshold_2 = value2;
                }
                // Both ends are inclusive: a reading of exactly 3 or 10 is flagged, and a reading
                // of 11 is not.
                IsFlagged = (currentValue >= threshold_1 && currentValue <= threshold_2);
            }
            IsThresholdActive = true;
        }
    }
    #endregion
}
