/*
 * Draws one bar series per channel from lists of values, placing value k of a channel at x =
 * xStart + k with step 1. The constructor records the channels that have data and derives the x
 * range from the longest list. It then builds the plot, its series and their names, and fills the
 * series. Legend labels take their names from the supplied dictionary and their colors from each
 * series' palette provider, and SetColors later recolors both series and labels.
 */
using Plotter.Model;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.Plots.BarCharts;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting.ViewportManagers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Model.ChartSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Plotter.ViewModel.CrossSectional.BarCharts
{
    public class ValueXAxisBarChartCollectionViewModel : BarChartCollectionViewModel
    {
        /// <summary>
        /// X position of each channel's first value.
        /// </summary>
        private int _xStart;
        /// <summary>
        /// Channel Guid to display name, used for series names and legend labels.
        /// </summary>
        private Dictionary<Guid, string> _channelNames;

        public ValueXAxisBarChartCollectionViewModel(Dictionary<Guid, List<double>> data, Dictionary<Guid, string> names, bool createLegend = true, bool showXAxis = false, int xStart = 1) : base(Guid.NewGuid())
        {
            CreateLegend = createLegend;
            _channelNames = names;
            _xStart = xStart;

            barSpacing = 0;
            var maxPoints = 0.0;
            // Channels with empty lists are not registered in ChannelIds.
            foreach (var (key, dvalue) in data)
            {
                if(dvalue.Count > 0)
                {
                    ChannelIds.Add(key);
                    if(dvalue.Count > maxPoints)
                    {
                        maxPoints = dvalue.Count;
                    }
                }
            } 
            InitializeCommonProperties();
            // Pads half a bar around the first and last slots, e.g. barWidth 0.5, 4 points, xStart
            // 1 gives min 0.7 and max 4.3.
            var min = 0.95 - barWidth * 0.5 + (_xStart-1);
            var max = maxPoints + barWidth * 0.5 + 0.05 + (_xStart-1);
            CreatePlot(min, max, showXAxis);
            DisplayValuesForNonCrossSectional(data);
        }

        /// <summary>
        /// Falls back to white when the channel has no series or an ArgumentOutOfRangeException is
        /// raised.
        /// </summary>
        protected SolidColorBrush GetChannelColorForLegend(Guid chanId)
        {
            try
            {
                var series = PlotViewModel.RenderableSeriesViewModels.Where(rSeries => rSeries.ChannelGuid == chanId);
                if (series.Any())
                {
                    return (SolidColorBrush)(series.First().PaletteProvider as BarChartPaletteProvider).ThresholdBrush;
                }
            }
            catch (ArgumentOutOfRangeException) { }
            return new SolidColorBrush(Colors.White);
        }


        /// <summary>
        /// Adds a legend only when series exist, with one label for each series whose Guid has a
        /// name.
        /// </summary>
        protected override void CreatePlotLegend()
        {
            if(PlotViewModel != null && PlotViewModel.RenderableSeriesViewModels != null && PlotViewModel.RenderableSeriesViewModels.Count > 0)
            {
                var legend = new PlotLegendViewModel(PlotViewModel.YAxisId) { BackgroundOpacity = 0.75 };
                foreach (var rs in PlotViewModel.RenderableSeriesViewModels)
                {
                    var channelName = _channelNames.Where(kvp => kvp.Key == rs.ChannelGuid);
                    if (channelName.Any())
                    {
                        var cName = channelName.First().Value;
                        legend.LegendLabels.Add(new PlotLegendChannelLabelViewModel(rs.ChannelGuid, cName, rs) { Color = GetChannelColorForLegend(rs.ChannelGuid) });

                    }
                }
                PlotViewModel.Annotations.Add(legend);
            }
        }

        /// <summary>
        /// CreatePlotEntities must run before SetSeriesNames, because SetSeriesNames walks the
        /// series that it creates.
        /// </summary>
        protected void CreatePlot(double min, double max, bool showXAxis)
        {
            PlotViewModel = new BarChartPlotViewModel(min, max, false) { PlotId = PlotId, ApplyPlotTooltip = true };
            if (showXAxis)
            {
                PlotViewModel.XAxisVisibility = Visibility.Visible;
            } else
            {
                PlotViewModel.XAxisVisibility = Visibility.Collapsed;
            }

            CreatePlotEntities();
            SetSeriesNames();
        }

        /// <summary>
        /// Clears every existing series, then refills each channel that has a series and skips the
        /// rest.
        /// </summary>
        public void DisplayValuesForNonCrossSectional(Dictionary<Guid, List<double>> data)
        {
            foreach(var item in displayData ?? new Dictionary<Guid, UniformXyDataSeries<double>>())
            {
                item.Value.Clear(); 
            }
            var cnt = 0;
            var mostPoints = data.Values.Select(list => list.Count).DefaultIfEmpty(0).Max();
            foreach (var (chanId, dvalues) in data)
            {
                var xyDataSeries = displayData.Where(dd => dd.Key == chanId);
                if(xyDataSeries.Any())
                {
                    var chanSeries = xyDataSeries.First();
                    chanSeries.Value.XStart = _xStart;
                    chanSeries.Value.XStep = 1;
                    chanSeries.Value.Append(dvalues);
                    chanSeries.Value.InvalidateParentSurface(RangeMode.ZoomToFit, true);
                    // One NaN is appended after the values, and then more until each series
                    // reaches the longest length plus one, e.g. 5 and 3 values both end with 6
                    // points.
                    chanSeries.Value.Append(double.NaN);
                    var numMissing = mostPoints - dvalues.Count;
                    for(int z=0;z<numMissing; z++)
                    {
                        chanSeries.Value.Append(double.NaN);
                    }
                }
                cnt++;
            }
            PlotViewModel.ViewportManager.ZoomExtents();
        }

        /// <summary>
        /// Series i gets colors[i mod count], e.g. 5 series and 3 colors use 0,1,2,0,1. An empty
        /// sequence makes the modulo divide by zero.
        /// </summary>
        public void SetColors(IEnumerable<Color> colors)
        {
            var cnt = 0;
            foreach (var series in PlotViewModel.RenderableSeriesViewModels)
            {
                var brushColor = new SolidColorBrush(colors.ElementAt(cnt % colors.Count()));
                series.Fill = brushColor;
                // A new palette provider and threshold tracker replace the old ones, and the
                // matching legend label is recolored to match.
                var newProvider = new BarChartPaletteProvider(brushColor);
                newProvider.Tracker = CreateNewThresholdTracker(series.ChannelGuid);
                series.PaletteProvider = newProvider;
                var legendAnnotation = PlotViewModel.Annotations.Where(an => an is PlotLegendViewModel);
                if (legendAnnotation.Any())
                {
                    var legendModel = legendAnnotation.First() as PlotLegendViewModel;
                    var labelInLegend = legendModel.LegendLabels.Where(ll => ll.ChannelGuid == series.ChannelGuid);
                    if (labelInLegend.Any())
                    {
                        labelInLegend.First().Color = brushColor;
                    }
                }
                cnt++;
            }
        }
        
        /// <summary>
        /// Channels with no entry in the names dictionary get an empty series name.
        /// </summary>
        public void SetSeriesNames()
        {
            foreach (var series in PlotViewModel.RenderableSeriesViewModels)
            {
                series.DataSeries.SeriesName = _channelNames.GetValueOrDefault(series.ChannelGuid, string.Empty);
            }
        }

    }
}
