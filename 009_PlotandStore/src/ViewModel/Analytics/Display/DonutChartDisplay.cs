/*
 * Builds a donut chart of one single-value metric over several metric sources. For each source, in
 * collection order, it fetches the value from MetricSetting under a fresh Guid key and records the
 * source's colour and name. Returned units and counts are ignored, so no unit check is made. Data
 * is replaced with a CSV that lists each source name with its value multiplied by 100 under a
 * title marked as percent, and the plot service draws the chart from the same values, colours and
 * names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using FileUtility.File_Writers.Csv.Csv_Grid;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Display;

class DonutChartDisplay : IReportDisplay
{
    public int RowSpan { get; set; } = 1;

    public int ColumnSpan { get; set; } = 1;

    public ObservableCollection<MetricSourceBinding> MetricSourceBindings { get; init; } = new();

    public SingleValueMetricSetting MetricSetting { get; init; } = new SingleValueMetricSetting();

    public ICsvGrid<string> Data { get; private set; } = new EmptyGrid<string>();

    private readonly AnalyticsPlotService _plotService;

    public DonutChartDisplay(AnalyticsPlotService plotService)
    {
        _plotService = plotService;
        PlotTitle = new DisplayNameModel(() => MetricSetting.MetricName);
    }

    public DisplayNameModel PlotTitle { get; }

    public async Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep)
    {
        // With no sources bound there is nothing to chart, so the call throws.
        if (MetricSourceBindings.Count == 0)
        {
            throw new InvalidOperationException("Channel information not initalized");
        }

        var plotData = new Dictionary<Guid, double>();
        // Colours sit in a list by position, while values and names are keyed by Guid; the ids
        // list keeps the CSV rows in the same order as the colours.
        var traceColors = new List<Color>();
        var channelNames = new Dictionary<Guid, string>();
        var ids = new List<Guid>();
        for (var i = 0; i < MetricSourceBindings.Count; i++)
        {
            var metricSourceBinding = MetricSourceBindings[i];
            var id = Guid.NewGuid();
            ids.Add(id);
            var (result, _, _) = await MetricSetting.GetValueAsync(metricCalculator, metricSourceBinding.MetricSource);
            plotData.Add(id, result);
            traceColors.Add(metricSourceBinding.Color);
            channelNames.Add(id, metricSourceBinding.MetricSource.Name);
        }

        List<IEnumerable<string>> csv =
        [
            [Resources.DonutChart],
            [PlotTitle.Name + " (%)"]
        ];

        // Each row scales the raw value by 100 for the percent column, e.g. 0.25 is written as 25;
        // the chart itself receives the unscaled values.
        csv.AddRange(ids.Select(id => new[]
        {
            channelNames[id],
            ReportCsvUtility.ConvertDouble(100 * plotData[id])
        }));

        Data = new PopulatedGrid<string>([.. csv]);

        return new PlotImageModel(_plotService.CreateDonutChart(plotData, traceColors, channelNames, PlotTitle.Name));
    }
}
