/*
 * Builds a SciChart multi-axis line chart model with one line series, one hidden Y axis and one
 * Y-axis drag modifier for each channel, all tied together by the channel Guid used as the axis
 * Id. The same Guid keys two private maps that are fixed at construction. The first holds the data
 * series that ProcessData appends to and ClearData empties. The second holds the range objects
 * that SetChannelYRange changes in place. Stroke colors are set either by channel, matched through
 * the axis Id, or by position in RenderableSeries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using IxdaVik.BaseClasses;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Core.Extensions;
using SciChart.Data.Model;

namespace Plotter.ViewModel.Plots;

public class MultiYAxisPlotViewModel : PropertyChangedBase
{
    /// <summary>
    /// Filled once by the channel constructor; the parameterless constructor leaves both maps null.
    /// </summary>
    private readonly IReadOnlyDictionary<Guid, XyDataSeries<double, double>> _seriesMap;
    private readonly IReadOnlyDictionary<Guid, DoubleRange> _channelYRangeMap;

    public ObservableCollection<IRenderableSeriesViewModel> RenderableSeries { get; } = new();
    public IAxisViewModel XAxis { get; } = new NumericAxisViewModel();
    public ObservableCollection<IAxisViewModel> YAxes { get; } = new();

    public CustomViewportManager ViewportManager { get; } = new WindowedViewportManager(defaultWindowSize: 10);

    public ObservableCollection<IChartModifier> ChartModifiers { get; } = new();

    public ObservableCollection<IAnnotationViewModel> Annotations { get; } = new ObservableCollection<IAnnotationViewModel>();

    /// <summary>
    /// Used only for design time view model only
    /// </summary>
    public MultiYAxisPlotViewModel()
    {
        // A hidden, never auto-ranged axis with no Id comes first in both constructors, ahead of
        // any channel axes.
        YAxes.Add(new NumericAxisViewModel { Visibility = Visibility.Collapsed, AutoRange = AutoRange.Never});
    }

    public MultiYAxisPlotViewModel(IEnumerable<Guid> channelIds)
    {
        YAxes.Add(new NumericAxisViewModel { Visibility = Visibility.Collapsed, AutoRange = AutoRange.Never });

        var seriesMap = new Dictionary<Guid, XyDataSeries<double, double>>();
        var doubleRangesMap = new Dictionary<Guid, DoubleRange>();

        // A repeated channel Guid makes Dictionary.Add throw ArgumentException before that channel
        // gets a series or an axis.
        foreach (var channelId in channelIds)
        {

            var dataSeries = new XyDataSeries<double, double>();
            seriesMap.Add(channelId, dataSeries);

            // Each channel starts at -1 to 1. The map keeps this object, which is also given to
            // the axis, and SetChannelYRange mutates it rather than assigning a new range.
            var range = new DoubleRange { Min = -1, Max = 1 };
            doubleRangesMap.Add(channelId, range);
            // This string links the series, axis and drag modifier of one channel, and
            // SetStrokeColor(string, Guid) finds the series by it.
            var yAxisId = channelId.ToString();

            // https://www.scichart.com/documentation/win/current/SciChart~SciChart.Charting.Model.ChartSeries.BaseRenderableSeriesViewModel~YAxisId.html
            RenderableSeries.Add(new LineRenderableSeriesViewModel
            {
                YAxisId = yAxisId,
                DataSeries = dataSeries,
            });

            YAxes.Add(new NumericAxisViewModel
            {
                Id = yAxisId,
                VisibleRange = range,
                Visibility = Visibility.Collapsed,
                AutoRange = AutoRange.Never,
            });

            var yAxisDragModifier = new YAxisDragModifier { AxisId = yAxisId };
            ChartModifiers.Add(yAxisDragModifier);
        }

        _seriesMap = seriesMap;
        _channelYRangeMap = doubleRangesMap;
    }

    public bool SetStrokeColor(string color, Guid channelId)
    {
        // Returns false when no series carries this channel's axis Id. An unparsable color string
        // makes ConvertFromString throw instead of returning false.
        var series = RenderableSeries?.Where(rs => rs.YAxisId == channelId.ToString()).FirstOrDefault();
        if (series != null)
        {
            series.Stroke = (Color)ColorConverter.ConvertFromString(color);
            return true;
        }
        return false;
    }

    public bool SetStrokeColor(string color, int renderableSeriesIndex)
    {
        // Valid indexes are 0 to Count-1; with 3 series, both 3 and -1 return false and change
        // nothing.
        if (RenderableSeries.Count > renderableSeriesIndex && renderableSeriesIndex >= 0)
        {
            RenderableSeries[renderableSeriesIndex].Stroke = (Color)ColorConverter.ConvertFromString(color);
            return true;
        }
        return false;
    }

    public void ProcessData(int globalFrameIndex, Dictionary<Guid, List<(double xValue, double yValue)>>[] data)
    {
        foreach (var (channelGuid, dataSeries) in _seriesMap)
        {
            var xValues = new List<double>();
            var yValues = new List<double>();

            // Points from every frame are gathered into one batch, in frame order, so each channel
            // gets a single Append; a frame lacking a channel key throws KeyNotFoundException.
            for (var i = 0; i < data.Length; i++)
            {
                var frame = data[i];
                var pts = frame[channelGuid];
                foreach (var (x, y) in pts)
                {
                    // Points with negative x are dropped: given (-0.5, 2) and (1, 3), only (1, 3)
                    // is appended.
                    if (x < 0) continue;
                    xValues.Add(x);
                    yValues.Add(y);
                }
            }

            dataSeries.Append(xValues, yValues);
        }
    }

    public void SetChannelYRange(Guid channelGuid, double min, double max)
    {
        // A Guid that was not passed to the constructor is ignored without error.
        if (_channelYRangeMap.TryGetValue(channelGuid, out var doubleRange))
        {
            doubleRange.SetMinMax(min, max);
        }
    }

    public void ClearData()
    {
        foreach (var (_, dataSeries) in _seriesMap)
        {
            dataSeries.Clear(false);
        }
    }
}
