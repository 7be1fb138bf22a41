/*
 * Builds the fixed two-channel co-activation report on a 2-column, 11-row grid. Two single-channel
 * metric sources are combined into two comparison sources, one by PearsonCoActivation and one by
 * CoActivationRatio. These comparisons feed the two big numbers at the top, while the three
 * full-width charts below use only the raw channels. Rows 0-1 hold the big numbers, rows 2-4 the
 * average line plot, rows 5-7 the timeline and rows 8-10 the time-above-threshold bar chart,
 * filling all 11 rows.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.DataSeriesSource;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.ViewModel.Analytics.Display;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators;

internal class CoActivationTemplateGenerator
{
    public static int Version { get; } = 1;

    public static ReportLayoutGridViewModel GenerateReportLayout(AnalyticsPlotService plotService)
    {
        var channelColors = ITemplateGenerator.GetColors();

        const int layoutWidth = 2;
        const int layoutHeight = 11;

        var displays = new IReportDisplay[layoutWidth * layoutHeight];

        // Always exactly two input channels, so only the first two palette colors are used.
        var inputChannels = Enumerable.Repeat(0, 2).Select(_ => new ReportInputChannelModel()).ToArray();

        // Indices 0 and 1 are the raw channels and 2 and 3 the comparisons; the displays below
        // select sources by these positions.
        var metricSources = new IMetricSource[4];

        metricSources[0] = new SingleChannelMetricSource(channelColors[0], inputChannels[0]);
        metricSources[1] = new SingleChannelMetricSource(channelColors[1], inputChannels[1]);
        metricSources[2] = new ComparisonMetricSource(System.Windows.Media.Colors.Gray, metricSources[0], metricSources[1], ComparisonType.PearsonCoActivation);
        metricSources[3] = new ComparisonMetricSource(System.Windows.Media.Colors.Gray, metricSources[0], metricSources[1], ComparisonType.CoActivationRatio);

        // Lazy query: ElementAt and each Take(2) enumerate it again, so every display gets its own
        // MetricSourceBinding objects over the same four sources.
        var metricSourcesBindings = metricSources.Select(s => new MetricSourceBinding(s));

        // big number to show correlation values
        var correlationDisplay = new BigNumberDisplay
        {
            RowSpan = 2,
            MetricSourceBinding = metricSourcesBindings.ElementAt(2),
            MetricSetting = new SingleValueMetricSetting
            {
                CalculationTypeBetweenCycles = CalculationType.Average,
                CyclePoint = true,
            },
            IncludeChannelName = false,
            IncludeNValue = true,
            UseChannelColor = false,
            MetricTooltip = Properties.Resources.PearsonCorrelationCoefficientOfTheCoActivationOfTwoChannels
        };
        correlationDisplay.Title.NameOverride = Properties.Resources.CoActivationCorrelation;
        // Row 0, column 0; its RowSpan of 2 covers row 1 as well.
        displays[ReportLayoutGridViewModel.GetIndex(0, 0, layoutWidth)] = correlationDisplay;

        var cycleDurationDisplay = new BigNumberDisplay
        {
            RowSpan = 2,
            MetricSourceBinding = metricSourcesBindings.ElementAt(3),
            MetricSetting = new SingleValueMetricSetting
            {
                CalculationTypeBetweenCycles = CalculationType.Threshold,
                CyclePoint = true,
            },
            IncludeChannelName = false,
            IncludeNValue = true,
            UseChannelColor = false,
            MetricTooltip = Properties.Resources.TimeCoActivatedTotalTimeOfActivation
        };
        cycleDurationDisplay.Title.NameOverride = Properties.Resources.CoActivationTotal;
        // Beside the correlation number in column 1, also spanning rows 0 and 1.
        displays[ReportLayoutGridViewModel.GetIndex(0, 1, layoutWidth)] = cycleDurationDisplay;

        var avgActivationPlot = new LinePlotDisplay(plotService)
        {
            RowSpan = 3,
            ColumnSpan = layoutWidth,
            MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(metricSourcesBindings.Take(2)),
            CalculationType = CalculationType.Average
        };
        avgActivationPlot.PlotTitle.NameOverride = Properties.Resources.AverageActivation;
        // Rows 2 to 4 across both columns, directly under the two big numbers.
        displays[ReportLayoutGridViewModel.GetIndex(2, 0, layoutWidth)] = avgActivationPlot;

        var timelineBarChart = new TimelineBarChartDisplay(plotService)
        {
            RowSpan = 3,
            ColumnSpan = layoutWidth,
            MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(metricSourcesBindings.Take(2)),
            ShowLegend = true
        };
        // Rows 5 to 7 across both columns, showing only the two raw channels.
        displays[ReportLayoutGridViewModel.GetIndex(5, 0, layoutWidth)] = timelineBarChart;

        var barChart = new BarChartDisplay(plotService)
        {
            RowSpan = 3,
            ColumnSpan = layoutWidth,
            MetricSourceBindings = new ObservableCollection<MetricSourceBinding>(metricSourcesBindings.Take(2)),
            DataSeriesSource = new CycleDataSeriesSource { CalculationType = CalculationType.Threshold },
            ShowXAxis = true,
            ShowLegend = false,
        };
        barChart.PlotTitle.NameOverride = Properties.Resources.TimeAboveThreshold;
        // Rows 8 to 10, ending on the last of the 11 rows.
        displays[ReportLayoutGridViewModel.GetIndex(8, 0, layoutWidth)] = barChart;

        var inputConfig = new ReportInputConfiguration { UsesThreshold = true, GlobalGroupSelector = true }; // need threshold for this one

        return new ReportLayoutGridViewModel(Properties.Resources.CoActivationAnalysis, layoutWidth, layoutHeight, inputChannels, displays, inputConfig);
    }
}
