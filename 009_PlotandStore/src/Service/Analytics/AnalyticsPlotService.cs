/*
 * Gives analytics code one place to build plot view models: each method passes its arguments
 * unchanged to the injected plotter bridge and returns the view model that the bridge builds. The
 * class holds no state other than that bridge. As a result, every chart's handling of colors,
 * names, titles and axes is decided by the bridge rather than here.
 */
using EldaDex.Plotter;
using Plotter.Enums;
using Plotter.ViewModel.Abstract;
using Plotter.ViewModel.Plots;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Plot_and_Store.Service.Analytics
{
    public class AnalyticsPlotService
    {
        /// <summary>
        /// Set once in the constructor; every plot method delegates to it.
        /// </summary>
        private readonly PlotterBridge _plotter;

        public AnalyticsPlotService(PlotterBridge plotter)
        {
            _plotter = plotter;
        }

        #region Plot functions

        /// <summary>
        /// Each array element maps a channel Guid to its (x, y) points, and channelNames is keyed
        /// by Guid like those dictionaries.
        /// </summary>
        public GenericPlot CreateLinePlot(Dictionary<Guid, List<(double, double)>>[] data, IEnumerable<Color> colors,
                                                 Dictionary<Guid, String> channelNames, String xAxisTitle, String yAxisTitle, String plotTitle)
        {
            return _plotter.CreateDefaultLinePlotViewModel(data, colors, channelNames, xAxisTitle, yAxisTitle, plotTitle);
        }

        /// <summary>
        /// values holds the (x, y) line; each deviationValues entry pairs an x value with a max and
        /// min, as its tuple names show.
        /// </summary>
        public BandDeviationPlotViewModel CreateBandDeviationPlot(List<(double, double)> values, 
                                                                  List<(double xData, (double max, double min) deviation)> deviationValues,
                                                                  string xAxisTitle, string yAxisTitle, string plotTitle)
        {
            return _plotter.CreateDeviationPlot(values, deviationValues, xAxisTitle, yAxisTitle, plotTitle);
        }

        /// <summary>
        /// By default the x axis and legend are hidden and the bars start at x value 1; all three
        /// options are passed on unchanged.
        /// </summary>
        public GenericPlot CreateBarChart(Dictionary<Guid, List<double>> data, Color[] colors, Dictionary<Guid, String> channelNames,
                                                 string xAxisTitle, string yAxisTitle, string plotTitle, bool showXAxis = false,
                                                 bool showLegend = false, int startXValue = 1)
        {
            return _plotter.CreateBarChartViewModel(data, colors, channelNames, xAxisTitle, yAxisTitle, plotTitle, showXAxis, showLegend, startXValue);
        }

        /// <summary>
        /// Each tuple in values is one left/right pair, drawn with leftColor and rightColor; the
        /// labels default to "Left" and "Right".
        /// </summary>
        public GenericPlot CreateComparisonBarChart(IEnumerable<(double, double)> values, Color leftColor, Color rightColor,
                                                           IEnumerable<string> valuePairNames, string plotTitle, string leftLabel = "Left", string rightLabel = "Right")
        {
            return _plotter.CreateComparisonBarChartViewModel(values, leftColor, rightColor, valuePairNames, plotTitle, leftLabel, rightLabel);
        }

        /// <summary>
        /// One value per Guid, with names supplying the label for each Guid.
        /// </summary>
        public GenericPlot CreateDonutChart(Dictionary<Guid, double> data, IEnumerable<Color> colors,
                                                   Dictionary<Guid, String> names, String plotTitle)
        {
            return _plotter.CreateDonutChartViewModel(data, colors, names, plotTitle);
        }

        /// <summary>
        /// Like the donut chart, but each Guid carries a list of values plus a list of booleans
        /// passed on as colorSequence.
        /// </summary>
        public GenericPlot CreateStackedDonutChart(Dictionary<Guid, List<double>> data, IEnumerable<Color> colors, Dictionary<Guid, List<bool>> colorSequence,
                                                          Dictionary<Guid, String> names, String plotTitle)
        {
            return _plotter.CreateStackedDonutChartViewModel(data, colors, colorSequence, names, plotTitle);
        }

        /// <summary>
        /// Each Guid carries a list of (double, bool) entries; showLegend and unitLabel are
        /// forwarded with the rest.
        /// </summary>
        public GenericPlot CreateTimelineStripeChart(Dictionary<Guid, List<(double, bool)>> data, IEnumerable<Color> colors,
                                                     Dictionary<Guid, string> names, string xAxisTitle, string plotTitle, bool showLegend, string unitLabel)
        {
            return _plotter.CreateTimelineStripeChartViewModel(data, colors, names, xAxisTitle, plotTitle, showLegend, unitLabel);
        }

        #endregion
    }
}
