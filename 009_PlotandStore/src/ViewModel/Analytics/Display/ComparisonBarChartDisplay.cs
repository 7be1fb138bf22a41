/*
 * Draws a two-bar comparison of one single-value metric across two metric sources supplied at
 * construction. Both values come from MetricSetting and must share a unit. Data is replaced with a
 * CSV of each source's share of their sum as a percentage. The two values, colours and names go to
 * the plot service with fixed "Left" and "Right" labels.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FileUtility.File_Writers.Csv.Csv_Grid;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Display;

class ComparisonBarChartDisplay : IReportDisplay
{
    public int RowSpan { get; set; } = 1;

    public int ColumnSpan { get; set; } = 1;

    public SingleValueMetricSetting MetricSetting { get; init; } = new SingleValueMetricSetting();

    public ICsvGrid<string> Data { get; private set; } = new EmptyGrid<string>();

    public MetricSourceBinding MetricSourceBinding1 { get; init; }

    public MetricSourceBinding MetricSourceBinding2 { get; init; }

    private readonly AnalyticsPlotService _plotService;

    public ComparisonBarChartDisplay(AnalyticsPlotService plotService,
        MetricSourceBinding metricSourceBinding1, MetricSourceBinding metricSourceBinding2)
    {
        _plotService = plotService;
        PlotTitle = new DisplayNameModel(() => MetricSetting.MetricName);

        MetricSourceBinding1 = metricSourceBinding1;
        MetricSourceBinding2 = metricSourceBinding2;
    }

    public DisplayNameModel PlotTitle { get; }

    public async Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep)
    {
        // The sample counts returned with the values are discarded; only value and unit are used.
        var (value1, unit1, _) = await MetricSetting.GetValueAsync(metricCalculator, MetricSourceBinding1.MetricSource);
        var (value2, unit2, _) = await MetricSetting.GetValueAsync(metricCalculator, MetricSourceBinding2.MetricSource);

        // Units are compared with Equals; a mismatch throws before anything is written to Data.
        if (!unit1.Equals(unit2))
        {
            throw new Exception("Inconsistent units across metric sources");
        }

        var plotData = new List<(double valueLeft, double valueRight)>(1)
        {
            (value1, value2)
        };

        var names = new List<string>(2)
        {
            MetricSourceBinding1.MetricSource.Name,
            MetricSourceBinding2.MetricSource.Name
        };
        // Each CSV share is 100 times the value over the sum, e.g. 30 and 90 give 25 and 75.
        var sum = value1 + value2;
        Data = new PopulatedGrid<string>(
        [
            [Resources.ComparisonChart],
            [PlotTitle.Name + ReportFormat.DisplayUnitText(unit1)],
            [names[0], ReportCsvUtility.ConvertDouble((100 * value1) / sum)],
            [names[1], ReportCsvUtility.ConvertDouble((100 * value2) / sum)]
        ]);

        // The side labels are the literal strings "Left" and "Right", not the source names, which
        // are passed separately.
        var plot = _plotService.CreateComparisonBarChart(plotData, MetricSourceBinding1.Color, MetricSourceBinding2.Color,
            names, PlotTitle.Name, "Left", "Right");

        return new PlotImageModel(plot);
    }
}
