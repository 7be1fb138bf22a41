/*
 * Builds the cyclical-analysis report for 1, 2 or 4 channels on a grid with one column per channel
 * and six rows. Row 0 holds one big number per channel, rows 1 to 4 hold one band-deviation plot
 * per channel, and row 5 holds a table spanning all columns. The table is created first and
 * receives each channel's binding inside the same loop that places the big numbers and plots.
 * GetVariant parses the chosen option string into the channel count and calls the static builder
 * with the stored plot service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.ViewModel.Analytics.Display;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators;

internal class CyclicalTemplateGenerator: IReportVariantSelector
{
    public int MaxChannelCount => _channelCountOptions.Max();
    public IReadOnlyList<string> Options { get; } = _channelCountOptions.Select(a => a.ToString()).ToList();

    private readonly AnalyticsPlotService _plotService;

    public CyclicalTemplateGenerator(AnalyticsPlotService plotService)
    {
        _plotService = plotService;
    }
    public TemplateIdentifier Identifier => new(TemplateType.Cyclical, 1);
    /// <summary>
    /// variantName is expected to be one of the Options strings; int.Parse throws FormatException
    /// on anything that is not an integer.
    /// </summary>
    public ReportLayoutGridViewModel GetVariant(string variantName) => GenerateReportLayout(int.Parse(variantName), _plotService);

    private static readonly IReadOnlyList<int> _channelCountOptions = [1, 2, 4];

    public static ReportLayoutGridViewModel GenerateReportLayout(int channelCount, AnalyticsPlotService plotService)
    {
        var channelColors = ITemplateGenerator.GetColors();

        const int layoutHeight = 6;
        var layoutWidth = channelCount;

        var displays = new IReportDisplay[layoutWidth * layoutHeight];

        var inputChannels = Enumerable.Repeat(0, channelCount).Select(_ => new ReportInputChannelModel()).ToArray();

        var metricSources = inputChannels.Select((ch, i) => (IMetricSource)new SingleChannelMetricSource(channelColors[i % channelColors.Length], ch)).ToArray();

        // Height of the plot window, rows 1 to 4; halved below to get the row step between stacked
        // plots.
        var windowHeight = 4;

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
            ColumnSpan = channelCount,
            Columns = [new NameTableColumnModel(), maxAverageColumn, maxStdDevColumn, timeToPeakColumn]
        };
        // Last row; its binding list stays empty here and is filled in the channel loop below.
        displays[ReportLayoutGridViewModel.GetIndex(5, 0, channelCount)] = tableModel;

        // Plots per grid row and their width: 1 channel gives one plot of width 1, 2 channels give
        // one plot of width 2 per row, and 4 channels give two plots of width 2.
        var numPlotPerWindow = (int)Math.Ceiling(channelCount / 2.0);
        var plotWidth = channelCount / numPlotPerWindow;
        // A single plot takes the whole four-row window; otherwise each plot is two rows tall so
        // two rows of plots fit.
        var verticalWindowSpan = inputChannels.Length == 1 ? 4 : 2;

        for (var i = 0; i < inputChannels.Length; i++)
        {
            var metricSource = metricSources[i];

            // The table, the big number and the plot each get a separate MetricSourceBinding over
            // the same metric source.
            tableModel.MetricSourceBindings.Add(new MetricSourceBinding(metricSource));

            displays[ReportLayoutGridViewModel.GetIndex(0, i, channelCount)] = new BigNumberDisplay
            {
                MetricSourceBinding = new MetricSourceBinding(metricSource),
                MetricSetting = new SingleValueMetricSetting { CalculationTypeWithinCycle = CalculationType.Max, CalculationTypeBetweenCycles = CalculationType.Average },
                IncludeChannelName = true,
                IncludeNValue = true,
                UseChannelColor = true,
                MetricTooltip = Properties.Resources.TheAverageOfTheMaxValueOfEachRep
            };

            // Integer math steps two rows per plot row, starting at row 1. With 4 channels,
            // channel 2 gets row (2/2)*4/2+1 = 3 and column (2%2)*2 = 0, so the plots tile a 2x2
            // block. With 2 channels they stack at rows 1 and 3 across both columns.
            var cycleY = (i / numPlotPerWindow) * windowHeight / 2 + 1;
            var cycleX = (i % numPlotPerWindow) * plotWidth;

            var display = new BandDeviationPlotDisplay(plotService)
            {
                MetricSourceBinding = new MetricSourceBinding(metricSource),
                ColumnSpan = plotWidth,
                RowSpan = verticalWindowSpan
            };
            displays[ReportLayoutGridViewModel.GetIndex(cycleY, cycleX, channelCount)] = display;
        }

        // The channel count doubles as the grid width passed here.
        return new ReportLayoutGridViewModel(Properties.Resources.CyclicalAnalysis, channelCount, layoutHeight, inputChannels, displays, new ReportInputConfiguration());
    }
}
