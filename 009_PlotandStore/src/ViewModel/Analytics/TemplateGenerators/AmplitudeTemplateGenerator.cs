/*
 * Builds the amplitude-analysis report for a chosen channel count. The top window holds one big
 * number per channel. Below it are a row of three summary charts, a two-row per-rep bar chart and
 * a closing table. A variant is picked by one of the channel-count strings in Options, and
 * GetVariant parses it and passes it, with the stored plot service, to the static
 * GenerateReportLayout. Every display reads from the same per-channel metric sources, which wrap
 * new input channel models handed to the resulting ReportLayoutGridViewModel together with the
 * display array.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.DataSeriesSource;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.ViewModel.Analytics.Display;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators;

internal class AmplitudeTemplateGenerator : IReportVariantSelector
{
    public int MaxChannelCount => _channelCountOptions.Max();
    /// <summary>
    /// Runs during each instance's initialization and reads the static option list declared below;
    /// static fields are initialized before any instance exists, so their textual order does not
    /// matter. Yields the strings "3" through "8".
    /// </summary>
    public IReadOnlyList<string> Options { get; } = _channelCountOptions.Select(a => a.ToString()).ToList();

    private readonly AnalyticsPlotService _plotService;

    public AmplitudeTemplateGenerator(AnalyticsPlotService plotService)
    {
        _plotService = plotService;
    }

    public TemplateIdentifier Identifier => new(TemplateType.Amplitude, 1);
    /// <summary>
    /// variantName is expected to be one of the Options strings; int.Parse throws FormatException
    /// on anything that is not an integer.
    /// </summary>
    public ReportLayoutGridViewModel GetVariant(string variantName) => GenerateReportLayout(int.Parse(variantName), _plotService);

    private static readonly IReadOnlyList<int> _channelCountOptions = [3, 4, 5, 6, 7, 8];

    public static ReportLayoutGridViewModel GenerateReportLayout(int channelCount, AnalyticsPlotService plotService)
    {
        var channelColors = ITemplateGenerator.GetColors();

        const int windowWidth = 4;
        // Number of rows in the big-number window, one per four channels rounded up; layoutWidth
        // then spreads the channels over those rows. For example, 6 channels give ceil(6/4)=2 rows
        // and ceil(6/2)=3 columns, 4 channels give 1 row of 4, and 7 give 2 rows of 4.
        var windowHeight = (int)Math.Ceiling(channelCount / (windowWidth * (double)1));
        var layoutWidth = (int)Math.Ceiling(channelCount * 1.0 / windowHeight);
        const int layoutHeight = 4;

        // The grid has windowHeight rows of big numbers above the fixed four rows of charts and
        // table; cells that are not assigned below stay null.
        var displays = new IReportDisplay[layoutWidth * (layoutHeight + windowHeight)];

        var inputChannels = Enumerable.Repeat(0, channelCount).Select(_ => new ReportInputChannelModel()).ToArray();

        // The modulo repeats colors when there are more channels than colors in the palette.
        var metricSources = inputChannels.Select((ch, i) => (IMetricSource)new SingleChannelMetricSource(channelColors[i % channelColors.Length], ch)).ToArray();

        // Gray aggregate over all input channels, used only as the second operand of the
        // normalized sources below.
        var sumMetricSource = new AggregateMetricSource(System.Windows.Media.Colors.Gray, Properties.Resources.Total, inputChannels);

        // Each channel is compared with the total by ComparisonType.Division and keeps its own
        // color; these sources feed only the donut chart.
        var normalizedMetricSources = metricSources.Select(s => (IMetricSource)new ComparisonMetricSource(s.Color, s, sumMetricSource, ComparisonType.Division)).ToArray();

        // Add display for max value of each channel
        for (var i = 0; i < metricSources.Length; i++)
        {
            var channel = metricSources[i];
            // Fills the window row by row: with 6 channels and width 3, channel 4 lands in row
            // 4/3=1, column 4%3=1.
            var x = i % layoutWidth;
            var y = i / layoutWidth;
            displays[ReportLayoutGridViewModel.GetIndex(y, x, layoutWidth)] = new BigNumberDisplay
            {
                MetricSourceBinding = new MetricSourceBinding(channel),
                MetricSetting = new SingleValueMetricSetting { CalculationTypeWithinCycle = CalculationType.Max, CalculationTypeBetweenCycles = CalculationType.Average },
                IncludeChannelName = true,
                IncludeNValue = true,
                UseChannelColor = true,
                MetricTooltip = Properties.Resources.TheAverageOfTheMaxValueOfEachRep
            };
        }

        // Left as a lazy query, so each ObservableCollection built from it enumerates it again and
        // gets its own new MetricSourceBinding objects over the shared metric sources.
        var metricSourcesBindings = metricSources.Select(s => new MetricSourceBinding(s));

        // Bar chart max activation per channel
        var maxActivationChannelBarChart = new BarChartDisplay(plotService)
        {
            MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(metricSourcesBindings),
            DataSeriesSource = new ChannelDataSeriesSource { MetricSetting = new SingleValueMetricSetting { CalculationTypeWithinCycle = CalculationType.Max, CalculationTypeBetweenCycles = CalculationType.Max } },
            ShowXAxis = false,
            ShowLegend = false,
        };
        maxActivationChannelBarChart.PlotTitle.NameOverride = Properties.Resources.MaxActivation;
        // First row after the big-number window, column 0.
        displays[ReportLayoutGridViewModel.GetIndex(windowHeight, 0, layoutWidth)] = maxActivationChannelBarChart;

        // On a four-column grid the donut spans two columns so the three charts fill the row as
        // columns 0, 1-2 and 3; on a three-column grid each chart takes one cell.
        var donutChartColumnSpan = layoutWidth > 3 ? 2 : 1;

        var normalizedMetricSourcesBindings = normalizedMetricSources.Select(s => new MetricSourceBinding(s));

        // Donut chart with ratio of channels
        var donutChart = new DonutChartDisplay(plotService)
        {
            ColumnSpan = donutChartColumnSpan,
            MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(normalizedMetricSourcesBindings),
            MetricSetting = new SingleValueMetricSetting { CalculationTypeWithinCycle = CalculationType.Integral, CalculationTypeBetweenCycles = CalculationType.Sum }
        };
        donutChart.PlotTitle.NameOverride = Properties.Resources.TotalActivation;
        displays[ReportLayoutGridViewModel.GetIndex(windowHeight, 1, layoutWidth)] = donutChart;

        // Bar chart Time to peak per channel
        var timeToPeakChannelBarChart = new BarChartDisplay(plotService)
        {
            MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(metricSourcesBindings),
            DataSeriesSource = new ChannelDataSeriesSource { MetricSetting = new SingleValueMetricSetting { CalculationTypeWithinCycle = CalculationType.TimeToPeak, CalculationTypeBetweenCycles = CalculationType.Average } },
            ShowXAxis = false,
            ShowLegend = false,
        };
        // Placed right after the donut's span, which is the row's last column: 2 for width 3, 3
        // for width 4.
        displays[ReportLayoutGridViewModel.GetIndex(windowHeight, 1 + donutChartColumnSpan, layoutWidth)] = timeToPeakChannelBarChart;

        // Bar chart max activation per rep
        var maxActivationCycleBarChart = new BarChartDisplay(plotService)
        {
            MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(metricSourcesBindings),
            RowSpan = 2,
            ColumnSpan = layoutWidth,
            DataSeriesSource = new CycleDataSeriesSource { CalculationType = CalculationType.Max },
            ShowXAxis = true,
            ShowLegend = true,
        };
        maxActivationCycleBarChart.PlotTitle.NameOverride = Properties.Resources.MaxActivationPerRep;
        // Spans the full width over rows windowHeight+1 and windowHeight+2, leaving the last row
        // for the table.
        displays[ReportLayoutGridViewModel.GetIndex(windowHeight + 1, 0, layoutWidth)] = maxActivationCycleBarChart;

        // Table of all the values
        var maxAverageColumn = new CalculatedTableColumnModel()
        {
            MetricSetting = new SingleValueMetricSetting { CalculationTypeWithinCycle = CalculationType.Max, CalculationTypeBetweenCycles = CalculationType.Average }
        };
        maxAverageColumn.LabelSetting.Tooltip = Properties.Resources.TheAverageOfTheMaxValueOfEachRep;

        var maxStdDevColumn = new CalculatedTableColumnModel()
        {
            MetricSetting = new SingleValueMetricSetting { CalculationTypeWithinCycle = CalculationType.Max, CalculationTypeBetweenCycles = CalculationType.StandardDeviation }
        };
        maxStdDevColumn.LabelSetting.Tooltip = Properties.Resources.TheStandardDeviationOfTheMaxValueAcrossEachRep;

        var timeToPeakColumn = new CalculatedTableColumnModel()
        {
            MetricSetting = new SingleValueMetricSetting { CalculationTypeWithinCycle = CalculationType.TimeToPeak, CalculationTypeBetweenCycles = CalculationType.Average }
        };
        timeToPeakColumn.LabelSetting.Tooltip = Properties.Resources.TheAverageTimeForAChannelToReachThePeakValueFromOnset;

        var tableModel = new TableDisplay
        {
            ColumnSpan = layoutWidth,
            Columns = [new NameTableColumnModel(), maxAverageColumn, maxStdDevColumn, timeToPeakColumn],
            MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(metricSourcesBindings)
        };
        // windowHeight + layoutHeight - 1 is the last grid row; with 2 window rows the table lands
        // in row 5 of 6.
        displays[ReportLayoutGridViewModel.GetIndex(windowHeight + layoutHeight - 1, 0, layoutWidth)] = tableModel;

        // The row count passed here is the same layoutHeight + windowHeight used to size the
        // displays array.
        return new ReportLayoutGridViewModel(Properties.Resources.AmplitudeAnalysis, layoutWidth, layoutHeight + windowHeight, inputChannels, displays, new ReportInputConfiguration());
    }
}
