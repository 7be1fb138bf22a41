/*
 * Turns a 4 x 4 grid of channel readings into a 72 x 72 heatmap and keeps a color legend in step
 * with it. At construction the channels are laid onto grid pixels, and fixed tables of bilinear
 * weights and border copies are built once. Each redraw (OnTimerTick, UpdateSampleData, or a
 * Minimum or Maximum change) normalizes the 16 readings, replays those tables and hands a new data
 * series to the view. MinMax is the shared range: it drives normalization, raises MinMaxChanged
 * and is pushed to HeatmapLegendViewModel, whose own range edits come back through
 * HeatmapLegend_MinMaxChanged.
 */
using Plotter.ViewModel.Annotations;
using Plotter.Enums;
using Plotter.Events;
using Plotter.Model;
using Plotter.View.Plots.Heatmap;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.ViewportManagers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.TextFormatting;
using Evrelix.WpfToolkit.BaseClasses;
using Point = System.Drawing.Point;
using IxdaVik.Commands;
using System.Windows.Input;
using SciChart.Data.Model;

namespace Plotter.ViewModel.CrossSectional.ColorMap
{
    public class HeatmapPlotViewModel : CrossSectionalDataViewModel, IDispatcherTimerModel
    {
        private UniformHeatmapDataSeries<int, int, double> _heatmapDataSeries;
        private int _interpolationLength;
        private SciChart.Charting.Visuals.PaletteProviders.IHeatmapPaletteProvider _paletteProvider;
        private EvrelixHeatmapColorPalette _colorPalette;
        private const int UPDATE_FREQUENCY_LIVE_MS = 50;
        private const int UPDATE_FREQUECNY_POST_MS = 100;
        private int _intervalLength;
        private int _offset;
        private int _plotIndex;
        private double _minimum;
        private double _maximum;
        private double _rotationAngle;
        private double _arrowRotationAngle;
        /// <summary>
        /// Built once by InitInterpolationDefinitions and replayed on every redraw.
        /// interpolatedPoints fills the cells between grid points, and mirroredPoints fills the
        /// border outside them.
        /// </summary>
        private List<WeightedValue> interpolatedPoints;
        private List<MirroredValue> mirroredPoints;
        /// <summary>
        /// Pixel position of each of the 16 grid points in the output matrix, filled by
        /// InitChannelsToHeatmap. The same array is handed to the palette provider.
        /// </summary>
        private Point[,] realValuePositions = new Point[4, 4];
        private HeatmapStackedPlotViewModel _stackedPlot;
        /// <summary>
        /// After the first UpdateSampleData call this is the same array as RealDataValues, and
        /// every Minimum or Maximum change makes that call.
        /// </summary>
        private double[,] _sampleData;

        private bool _isLegendEnabled;
        public event EventHandler<PlotterPlotConfigurationChangedEventArgs> MinMaxChanged;
        /// <summary>
        /// True only inside SetMinMaxWithoutChangingLegend, where it stops the MinMax setter from
        /// pushing its range to the legend.
        /// </summary>
        private bool _legendLocked;
        private bool _channelInfoOn;

        private HeatmapLegendViewModel _legendViewModel;
        private string _units;
        private DoubleRange _minMax;

        /// <summary>
        /// The call order in this constructor matters. InitChannelsToHeatmap needs RealDataValues
        /// and the interval sizes, and InitInterpolationDefinitions, the palette provider, GetUnit
        /// and InitMinMax all need its output. ColorPalette needs _stackedPlot and View, and
        /// RotateColorMap needs Annotations.
        /// </summary>
        public HeatmapPlotViewModel(int plotIndex, IPlotterComponent comp, HeatmapStackedPlotViewModel sp, int[] heatmapChannelIndices)
                        : base(Guid.NewGuid(), PlotType.Heatmap)
        {
            _legendLocked = false;
            _plotIndex = plotIndex;
            _rotateCommand = new DelegateCommand(RotateColorMap);
            RealDataValues = new double[4, 4];
            _sampleData = new double[4, 4];
            Component = comp;
            ViewportManager = new DefaultViewportManager();
            View = new HeatmapPlot(this, plotIndex);
            LegendViewModel = new HeatmapLegendViewModel(View.HeatmapLegendView);
            LegendViewModel.OnMinMaxChanged += HeatmapLegend_MinMaxChanged;
            // 72 output cells give 18 cells between grid points (72 / 4) and a 9-cell margin
            // before the first one, so grid pixels fall at 9, 27, 45 and 63 on each axis.
            _interpolationLength = 72;
            _intervalLength = _interpolationLength / 4 ;
            _offset = _intervalLength / 2;
            interpolatedPoints = new List<WeightedValue>();
            mirroredPoints = new List<MirroredValue>();
            _stackedPlot = sp;
            InitChannelsToHeatmap(heatmapChannelIndices);
            InitInterpolationDefinitions();
            ColorPalette = new EvrelixHeatmapColorPalette();

            PaletteProvider = new MaizeColorMapPaletteProvider(realValuePositions);
            PlotTitle = Component.Name;
            Units = GetUnit();
            InitMinMax();
            IsLegendEnabled = false;
            UpdateInterval = new TimeSpan(0, 0, 0, 0, UPDATE_FREQUENCY_LIVE_MS);
            InitChannelAnnotations();
            // Starting at 90 degrees puts ArrowRotationAngle at 0 and gives the channel labels
            // their first angle.
            RotateColorMap(90);
            ChannelInfoOn = true;
        }
        public TimeSpan UpdateInterval { get; set; }
        /// <summary>
        /// Maps each channel's Guid to its (row, column) cell in RealDataValues.
        /// </summary>
        public Dictionary<Guid, (int, int)> MaizeChannelGuids { get; private set; }
        public HeatmapPlot View { get; private set; }
        public string PlotTitle { get; set; }
        /// <summary>
        /// Latest 4 x 4 readings, indexed as in MaizeChannelGuids; UpdateSampleData replaces this
        /// with the array it is given.
        /// </summary>
        public double[,] RealDataValues { get; set; }
        public IPlotterComponent Component { get; set; }
        public string Units { 
            get => _units; 
            set {
                SetProperty(ref _units, value); 
                // Copied to the legend, so both show the unit of the first heatmap channel.
                LegendViewModel.Units = _units;
            }
        }
        public HeatmapLegendViewModel LegendViewModel
        {
            get => _legendViewModel;
            set => SetProperty( ref _legendViewModel, value);
        }
        public double Minimum
        {
            get => _minimum;
            set
            {
                _minimum = value;
                // Each change redraws at once. MinMax sets Minimum before Maximum, so one range
                // change redraws twice, the first time with the new minimum and the old maximum.
                if(_sampleData != null) UpdateSampleData(_sampleData);
            }
        }
        public double Maximum
        {
            get => _maximum;
            set
            {
                _maximum = value;
                if (_sampleData != null) UpdateSampleData(_sampleData);
            }
        }
        public UniformHeatmapDataSeries<int, int, double> HeatmapDataSeries
        {
            get => _heatmapDataSeries;
            set
            {
                _heatmapDataSeries = value;
                // Assigning the property attaches the series to the view's heatmap series
                // directly, without going through the dispatcher.
                View.heatmapSeries.DataSeries = _heatmapDataSeries;
            }
        }
        public DefaultViewportManager ViewportManager { get; set; }
        public SciChart.Charting.Visuals.PaletteProviders.IHeatmapPaletteProvider PaletteProvider
        {
            get => _paletteProvider;
            set
            {
                _paletteProvider = value;
                View.heatmapSeries.PaletteProvider = _paletteProvider;
            }
        }
        public EvrelixHeatmapColorPalette ColorPalette
        {
            get => _colorPalette;
            set
            {
                _colorPalette = value;
                // The legends take a Brush rather than the palette, so the palette's gradient
                // stops are copied into a LinearGradientBrush that both this plot's legend and the
                // stacked plot's legend receive.
                LinearGradientBrush br = new LinearGradientBrush();
                br.GradientStops = new GradientStopCollection(_colorPalette.GradientStops);
                View.Dispatcher.Invoke(() => View.heatmapSeries.ColorMap = _colorPalette);
                View.Dispatcher.Invoke(() => View.HeatmapLegendView.HeatmapLegend.ColorMap = br);
                _stackedPlot.SetLegendColorMap(br);
            }
        }
        public bool IsLegendEnabled
        {
            get => _isLegendEnabled;
            set
            {
                SetProperty(ref _isLegendEnabled, value);
                LegendViewModel.IsLegendVisible = value;
                // Enabling the legend makes its current range the plot's range, through the MinMax
                // setter and its checks.
                if (value)
                {
                    MinMax = LegendViewModel.MinMax;
                }
            }
        }

        public DoubleRange MinMax
        {
            get => _minMax;
            set
            {
                DoubleRange setVal;

                // A negative minimum is raised to zero, and an empty range keeps the current one.
                // For example, (-3, 50) becomes (0, 50), while (20, 20) changes nothing.
                if (value.Min < 0) setVal = new DoubleRange(0, value.Max);
                else if (value.Min == value.Max) setVal = _minMax;
                else setVal = value;

                // Only a real change redraws, notifies listeners and updates the legend. This
                // check also ends the round trip when the legend echoes the same range object back
                // through HeatmapLegend_MinMaxChanged.
                if (setVal != _minMax) 
                {
                    SetProperty(ref _minMax, setVal);
                    Minimum = setVal.Min;
                    Maximum = setVal.Max;
                    // Listeners receive the applied range as a Y-axis visible-range change keyed
                    // by this plot's PlotId.
                    MinMaxChanged?.Invoke(this, new PlotterPlotConfigurationChangedEventArgs(PlotterPlotConfigurationChangedEventArgs.Action.YAxisVisibileRangeChanged) { ChangedPlotGuid = PlotId, NewRange = (Minimum, Maximum) });
                    if (!_legendLocked) 
                    {
                        // The legend's SetMinMax updates its control and its MinMax, which can
                        // raise OnMinMaxChanged and re-enter this setter with the same range.
                        LegendViewModel.SetMinMax(setVal); 
                    }
                }
            }
        }
        
        public double RotationAngle { 
            get => _rotationAngle; 
            set 
            { 
                SetProperty(ref _rotationAngle, value); 
                // The arrow trails the map by a quarter turn: 90 gives 0, 180 gives 90, and 0
                // gives -90.
                ArrowRotationAngle = value - 90; 
            } 
        }

        public double ArrowRotationAngle { 
            get => _arrowRotationAngle; 
            set 
            { 
                SetProperty(ref _arrowRotationAngle, value);
            }
        } 

        public bool ChannelInfoOn
        {
            get => _channelInfoOn;
            set
            {
                SetProperty(ref _channelInfoOn, value);
            }
        }

        public void SetMinMaxWithoutChangingLegend(DoubleRange newRange)
        {
            // The flag is cleared right after, so only this one assignment skips the legend. The
            // range is still redrawn and MinMaxChanged is still raised.
            _legendLocked = true;
            MinMax= newRange;
            _legendLocked = false;
        }
        public ObservableCollection<IAnnotationViewModel> Annotations
        {
            get;
            protected set;
        }

        private DelegateCommand _rotateCommand;

        public ICommand RotateCommand {
            get => _rotateCommand;
        }

        public void RotateColorMap(object commandParameter)
        {
            // The command parameter is ignored; the angle advances by 90 degrees and wraps, so 270
            // becomes 0.
            RotateColorMap((RotationAngle + 90) % 360);
        }
        public void RotateColorMap(double angle)
        {
            RotationAngle = angle;
            RotateAnnotations();
        }
        private void RotateAnnotations()
        {
            // Every label shares the one RotateTransform made in InitChannelAnnotations, so each
            // pass sets the same angle. At 90 and 270 the labels take the map angle; at 0 and 180
            // they take angle - 180, which is -180 and 0.
            foreach(var annotation in Annotations)
            {
                if (annotation is HeatmapChannelLabelViewModel)
                {
                    HeatmapChannelLabelViewModel labelViewModel = annotation as HeatmapChannelLabelViewModel;
                    if (RotationAngle == 90 || RotationAngle == 270) {
                        labelViewModel.RotateTransform.Angle = RotationAngle;
                    } else
                    {
                        labelViewModel.RotateTransform.Angle = RotationAngle-180;
                    }
                }
            }
        }

        public void OnTimerTick()
        {
            // Each tick builds a fresh series from RealDataValues as they stand, with unit steps
            // starting at 0 on both axes.
            var plottedValuesMatrix = DoBilinearInterpolation();
            HeatmapDataSeries = new UniformHeatmapDataSeries<int, int, double>(plottedValuesMatrix, 0, 1, 0, 1);
        }

        public override void SetValue(Guid chanId)
        {
            // The dictionary indexer throws KeyNotFoundException for a channel that was not placed
            // on the grid.
            var matrixPositions = MaizeChannelGuids[chanId];
            // A double.MaxValue reading and a negative reading are both stored as zero; other
            // readings are stored as they are. Nothing is redrawn here, because the next tick or
            // redraw reads RealDataValues.
            if (NumberValues[chanId] == double.MaxValue)
            {
                RealDataValues[matrixPositions.Item1, matrixPositions.Item2] = 0;
                return;
            }
            if (NumberValues[chanId] < 0)
            {
                RealDataValues[matrixPositions.Item1, matrixPositions.Item2] = 0;
            }
            else
            {
                RealDataValues[matrixPositions.Item1, matrixPositions.Item2] = NumberValues[chanId];
            }
            
        }

        public void UpdateSampleData(double[,] data)
        {
            // From here on RealDataValues and _sampleData refer to one array. Later SetValue
            // writes therefore land in _sampleData too, and a Minimum or Maximum change redraws
            // with them.
            _sampleData = data;
            RealDataValues = _sampleData;
            double[,] plottedValuesMatrix = DoBilinearInterpolation();
            HeatmapDataSeries = new UniformHeatmapDataSeries<int, int, double>(plottedValuesMatrix, 0, 1, 0, 1);
        }

        public void ResetViewOnClose()
        {
            // The new HeatmapPlot gets the existing series, palette provider and color map
            // assigned from the fields, bypassing the property setters. The stacked plot's legend
            // brush is left as it is, and the legend view model is pointed at the new legend view.
            View = new HeatmapPlot(this, _plotIndex);
            View.heatmapSeries.DataSeries = _heatmapDataSeries;
            View.heatmapSeries.PaletteProvider = _paletteProvider;
            View.heatmapSeries.ColorMap = _colorPalette;
            LegendViewModel.View = View.HeatmapLegendView;
        }

        public void HeatmapLegend_MinMaxChanged(object sender, HeatmapLegendOnMinMaxChangeEventArgs e)
        {
            // Legend edits become a plot MinMax change, so they pass through its capping and
            // change check.
            MinMax = e.newMinMax;
        }

        private double[,] DoBilinearInterpolation()
        {
            // Cells start at zero, which the += accumulation below relies on.
            double[,] plottedValuesMatrix = new double[_interpolationLength,_interpolationLength];
            for (int i = 0; i < RealDataValues.GetLength(0); i++)
            {
                for (int j = 0; j < RealDataValues.GetLength(1); j++)
                {
                    // Each reading is normalized to the range; with Minimum 0 and Maximum 100, a
                    // reading of 25 becomes 0.25. Grid cells must be written first, because every
                    // weight below reads only grid cells.
                    plottedValuesMatrix[realValuePositions[i, j].X, realValuePositions[i, j].Y] = (RealDataValues[i, j] - Minimum) / (Maximum - Minimum);
                }
            }

            foreach (WeightedValue interpolatedPoint in interpolatedPoints)
            {
                for (int i = 0; i < interpolatedPoint.weight.Count; i++)
                {
                    // Each filled cell becomes a weighted sum of its grid neighbors, with two
                    // weights for a point on a grid line and four for a point inside a cell.
                    plottedValuesMatrix[interpolatedPoint.x, interpolatedPoint.y] += interpolatedPoint.weight[i] * plottedValuesMatrix[interpolatedPoint.wx[i], interpolatedPoint.wy[i]];
                }
            }

            foreach (MirroredValue mirroredValue in mirroredPoints)
            {
                // Border copies run last because their sources are cells filled in the two steps
                // above.
                plottedValuesMatrix[mirroredValue.x, mirroredValue.y] = plottedValuesMatrix[mirroredValue.wx, mirroredValue.wy];
            }

            return plottedValuesMatrix;
        }

        public void InitMinMax()
        {
            // This uses the first key that MaizeChannelGuids enumerates. First throws
            // InvalidOperationException if no channel on the component has that Guid.
            IPlotterChannel firstChan = Component.Channels.First(c => c.Guid == MaizeChannelGuids.Keys.ElementAt(0));
            // The fields are set directly, so nothing is redrawn until the MinMax assignment sets
            // Minimum and Maximum. The stacked plot's MinMax is set first and read back, so
            // whatever that setter stores becomes this plot's range.
            _minimum = firstChan.RangeMin;
            _maximum = firstChan.RangeMax;
            _stackedPlot.MinMax = new DoubleRange(Minimum, Maximum);
            MinMax = _stackedPlot.MinMax;
        }

        public string GetUnit()
        {
            IPlotterChannel firstChan = Component.Channels.First(c => c.Guid == MaizeChannelGuids.Keys.ElementAt(0));
            return firstChan.Unit;
        }

        private void InitChannelAnnotations()
        {
            Annotations = new ObservableCollection<IAnnotationViewModel>();
            // One transform, centered at (0.5, 0.5), is shared by every label, so
            // RotateAnnotations turns them all together.
            var rotation = new RotateTransform() { CenterX = 0.5, CenterY = 0.5 };
            foreach(var (chanId, (i,j)) in MaizeChannelGuids)
            {
                var text = new HeatmapChannelLabelViewModel() { RotateTransform = rotation };
                text.StyleKey = "TextAnnotationStyle";
                var channelName = Component.Channels.Where(c => c.Guid == chanId).First().InternalName;
                // The label is the digits of the channel's InternalName kept in order; for
                // example, "T12a" gives "12".
                text.Text = new string(channelName.Where(char.IsDigit).ToArray());
                // The indices here are swapped relative to DoBilinearInterpolation, which places
                // RealDataValues[i, j] at realValuePositions[i, j].
                Point position = realValuePositions[j,i];
                text.X1 = position.X;
                text.Y1 = position.Y;
                Annotations.Add(text);
            }
        }
        private void InitChannelsToHeatmap(int[] heatmapChannelIndices)
        {
            for (int i = 0; i < RealDataValues.GetLength(0); i++)
            {
                for (int j = 0; j < RealDataValues.GetLength(1); j++)
                {
                    // Grid point (i, j) sits at pixel (9 + 18i, 9 + 18j); for example, (1, 2) sits
                    // at (27, 45).
                    realValuePositions[i, j] = new System.Drawing.Point(_offset + i * _intervalLength, _offset + j * _intervalLength);
                }
            }
            MaizeChannelGuids = new Dictionary<Guid, (int, int)>();
            var heatmapChannelList = new List<IPlotterChannel>();
            for (int i = 0; i < heatmapChannelIndices.Length; i++)
            {
                // ElementAt throws if an index is past the component's channel count. The first 16
                // entries of this list are read below; extra entries are ignored.
                heatmapChannelList.Add(Component.Channels.ElementAt(heatmapChannelIndices[i]));
            }
            for (int i = 0; i < RealDataValues.GetLength(0); i++)
            {
                for (int j = 0; j < RealDataValues.GetLength(1); j++)
                {
                    // The list is walked in serpentine rows: even rows keep their order and odd
                    // rows reverse it. List index k lands in row k / 4; for example, k = 0 goes to
                    // (0, 3), k = 3 to (0, 0), k = 4 to (1, 0) and k = 7 to (1, 3).
                    int index = (i)*RealDataValues.GetLength(0) + (i % 2 == 1 ? RealDataValues.GetLength(0) - 1 - j : j);
                    // Dictionary.Add throws on a duplicate Guid, so each channel may appear only
                    // once among the first 16 indices.
                    MaizeChannelGuids.Add(heatmapChannelList[index].Guid, (i, RealDataValues.GetLength(0) - 1 - j));

                }
            }
            FillChannelIds(new List<Guid>(MaizeChannelGuids.Keys));

        }

        private void InitInterpolationDefinitions()
        {
            for (int i = 0; i < realValuePositions.GetLength(0); i++)
            {
                for (int j = 0; j < realValuePositions.GetLength(1); j++)
                {
                    // isOnBottomEdge is true while j has a next grid column (j = 0..2), and the i
                    // + 1 test likewise means a next row. Together they define each of the 9 cells
                    // once, plus 12 segments along each axis.
                    bool isOnBottomEdge = j + 1 < realValuePositions.GetLength(1);
                    if (i + 1 < realValuePositions.GetLength(0))
                    {
                        
                        if (isOnBottomEdge)
                        {
                            System.Drawing.Point[] oneSectionNeighbors = { realValuePositions[i,j], realValuePositions[i+1,j], realValuePositions[i,j+1], realValuePositions[i+1,j+1]};
                            DefineInterpolationForOneSection(oneSectionNeighbors);
                        }
                        System.Drawing.Point[] verticalLineNeighbors = { realValuePositions[i,j], realValuePositions[i+1,j] };
                        DefineInterpolationForVerticalLine(verticalLineNeighbors);
                    }
                    if (isOnBottomEdge)
                    {
                        System.Drawing.Point[] horizontalLineNeighbors = { realValuePositions[i,j], realValuePositions[i, j + 1] };
                        DefineInterpolationForHorizontalLine(horizontalLineNeighbors);
                    }
                }
            }
        // For i = 9..62, cells 0..8 along each axis copy from index 9 and cells 63..71 copy from
        // index 62, which extends the edge values outward.
        for (int i = _offset; i < _interpolationLength - _offset; i++)
            {
                for (int j = 0; j < _offset; j++)
                {
                    mirroredPoints.Add(new MirroredValue() { x = i, y = j, wx = i, wy = _offset });
                    mirroredPoints.Add(new MirroredValue() { x = i, y = _interpolationLength - 1 - j, wx = i, wy = _interpolationLength - _offset - 1});
                    mirroredPoints.Add(new MirroredValue() { x = j, y = i, wx = _offset, wy = i});
                    mirroredPoints.Add(new MirroredValue() { x = _interpolationLength - 1 - j, y = i, wx = _interpolationLength - _offset - 1, wy = i });
                }
            }

            // Each of the four 9 x 9 corner blocks takes the value at its nearest corner grid
            // point: (9, 9), (9, 63), (63, 9) or (63, 63).
            for (int i = 0; i < _offset; i++)
            {
                for (int j = 0; j < _offset; j++)
                {
                    mirroredPoints.Add(new MirroredValue() { x = i, y = j, wx = realValuePositions[0, 0].X, wy = realValuePositions[0, 0].Y });
                    mirroredPoints.Add(new MirroredValue() { x = i, y = _interpolationLength - 1 - j, wx = realValuePositions[0, 3].X, wy = realValuePositions[0,  3].Y });
                    mirroredPoints.Add(new MirroredValue() { x = _interpolationLength - 1 - i, y = j, wx = realValuePositions[3, 0].X, wy = realValuePositions[3,  0].Y });
                    mirroredPoints.Add(new MirroredValue() { x = _interpolationLength - 1 - i, y = _interpolationLength - 1 - j, wx = realValuePositions[3, 3].X, wy = realValuePositions[3, 3].Y });
                }
            }
        }
        private void DefineInterpolationForOneSection(Point[] neighbors)
        {
            // This covers the 17 x 17 cells strictly inside one grid cell; the cell's edges come
            // from the line definitions instead.
            for (int i = 1; i < _intervalLength; i++)
            {
                for (int j = 1; j < _intervalLength; j++)
                {
                    int startX = neighbors[0].X;
                    int startY = neighbors[0].Y;
                    int toX = startX + i;
                    int toY = startY + j;
                    interpolatedPoints.Add(InitInterpolatedPoint(neighbors, toX, toY));
                }
            }
        }
        private WeightedValue InitInterpolatedPoint(Point[] neighbors, int x, int y)
        {
            var currentInterpolatedPoint = new WeightedValue() { x = x, y = y};
            foreach (var neighbor in neighbors)
            {
                foreach (var currentNeighbor in neighbors)
                {
                    // Each corner is paired with its diagonal opposite, the only neighbor that
                    // differs in both X and Y, so a point gets four weights that sum to 1. In the
                    // cell (9, 9)-(27, 27) at (12, 15), corner (9, 9) gets 15 * 12 / 324 ≈ 0.56,
                    // (9, 27) gets 15 * 6 / 324 ≈ 0.28, (27, 9) gets 3 * 12 / 324 ≈ 0.11 and (27,
                    // 27) gets 3 * 6 / 324 ≈ 0.06.
                    if (neighbor.X != currentNeighbor.X && neighbor.Y != currentNeighbor.Y)
                    {
                        double weightValue = (double)(Math.Abs(currentNeighbor.X - x) * Math.Abs(currentNeighbor.Y - y)) / (_intervalLength * _intervalLength);
                        currentInterpolatedPoint.weight.Add(weightValue);
                        currentInterpolatedPoint.wx.Add(neighbor.X);
                        currentInterpolatedPoint.wy.Add(neighbor.Y);
                    }
                }
            }
            return currentInterpolatedPoint;
        }
        private void DefineInterpolationForVerticalLine(Point[] neighbors)
        {
            // Points 1..17 along the first index between two grid points; the grid points
            // themselves are not included.
            for (int i = 1; i < _intervalLength; i++)
            {
                int x = neighbors[0].X + i;
                int y = neighbors[0].Y;
                var currentInterpolatedPoint = new WeightedValue() { x = x, y = y };
                // Each end is weighted by the distance to the other end over 18. From (9, 9) to
                // (27, 9) at x = 15, the weights are 12/18 for (9, 9) and 6/18 for (27, 9).
                double[] dArray = { Math.Abs(neighbors[1].X - x), Math.Abs(neighbors[0].X - x) };

                for (int j = 0; j < neighbors.Length; j++)
                {
                    var currentNeighbor = neighbors[j];
                    var newWeight = dArray[j] / _intervalLength;
                    currentInterpolatedPoint.wx.Add(currentNeighbor.X);
                    currentInterpolatedPoint.wy.Add(currentNeighbor.Y);
                    currentInterpolatedPoint.weight.Add(newWeight);
                }
                interpolatedPoints.Add(currentInterpolatedPoint);
            }
        }
        private void DefineInterpolationForHorizontalLine(Point[] neighbors)
        {
            for (int i = 1; i < _intervalLength; i++)
            {
                int y = neighbors[0].Y + i;
                int x = neighbors[0].X;
                var currentInterpolatedPoint = new WeightedValue() { x = x, y = y };
                // The same linear weights are applied along the second index; at y = 33 between y
                // = 27 and y = 45, the weights are 12/18 and 6/18.
                double[] dArray = { Math.Abs(neighbors[1].Y - y), Math.Abs(neighbors[0].Y - y) };

                for (int j = 0; j < neighbors.Length; j++)
                {
                    var currentNeighbor = neighbors[j];
                    var newWeight = dArray[j] / _intervalLength;
                    currentInterpolatedPoint.wx.Add(currentNeighbor.X);
                    currentInterpolatedPoint.wy.Add(currentNeighbor.Y);
                    currentInterpolatedPoint.weight.Add(newWeight);
                }
                interpolatedPoints.Add(currentInterpolatedPoint);
            }
        }
    }
}
