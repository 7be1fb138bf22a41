/*
 * Builds a bar chart comparing data series from several metric sources. Each source's series comes
 * from DataSeriesSource in collection order, and all sources must report the same unit. Every
 * series gets a fresh Guid key, and the ordered ids list fixes the sequence used for both the CSV
 * columns and the names. The CSV kept in Data nests a header grid above one value column per
 * source. The chart is then built by the plot service with the per-source colours and the startRep
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using FileUtility.File_Writers.Csv.Csv_Grid;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using SolmeLix.Channels;
using SolmeLix.Utils;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.DataSeriesSource;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Display;

public class BarChartDisplay : IReportDisplay
{
    public int RowSpan { get; set; } = 1;

    public int ColumnSpan { get; set; } = 1;

    public ObservableCollection<MetricSourceBinding> MetricSourceBindings { get; init; } = new();

    public IDataSeriesSource DataSeriesSource { get; set; } = new CycleDataSeriesSource();

    public ICsvGrid<string> Data { get; private set; } = new EmptyGrid<string>();

    public bool ShowXAxis { get; set; } = true;

    public bool ShowLegend { get; set; } = true;

    private readonly AnalyticsPlotService _plotService;

    public BarChartDisplay(AnalyticsPlotService plotService)
    {
        _plotService = plotService;

        // The title follows whatever DataSeriesSource is assigned at the time it is read, because
        // it is a delegate.
        PlotTitle = new DisplayNameModel(() => DataSeriesSource.CalculationDisplayName);
    }

    public DisplayNameModel PlotTitle { get; }

    public async Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep)
    {
        // An empty collection throws here, so by the loop there is at least one source to supply a
        // unit.
        if (MetricSourceBindings.Count == 0)
        {
            throw new InvalidOperationException("Channel information not initalized");
        }

        // The first source fixes the unit; any later source whose unit differs throws and stops
        // the whole display.
        Units? unit = null;
        var plotData = new Dictionary<Guid, List<double>>();
        // The colour array is indexed by position, while names and data are keyed by Guid; both
        // follow the collection order.
        var traceColor = new Color[MetricSourceBindings.Count];
        var names = new Dictionary<Guid, string>();
        var ids = new List<Guid>();
        for (var i = 0; i < MetricSourceBindings.Count; i++)
        {
            var metricSourceBinding = MetricSourceBindings[i];
            var (result, resultUnit) = await DataSeriesSource.GetDataSeriesAsync(metricCalculator, metricSourceBinding);

            if (unit == null)
            {
                unit = resultUnit;
            }
            else if (!unit.Equals(resultUnit))
            {
                throw new Exception("Inconsistent units across metric sources");
            }

            // Guids are created anew on each call, so keys are only meaningful within this one
            // export.
            var id = Guid.NewGuid();
            ids.Add(id);
            plotData.Add(id, result);
            traceColor[i] = metricSourceBinding.Color;
            names.Add(id, metricSourceBinding.MetricSource.Name);
        }

        // Without a unit, both the CSV title suffix and the axis unit name become empty.
        var unitText = unit.HasValue ? ReportFormat.DisplayUnitText(unit.Value) : "";

        // The outer list holds two rows: a header grid with the chart type, the title and the
        // source names, then a grid stacking each source's values as its own column, in the same
        // order as the names.
        var csvGrids = new List<List<ICsvGrid<string>>>(2);
        {
            var row = new List<ICsvGrid<string>>(1);
            row.Add(new PopulatedGrid<string>(
            [
                [Resources.BarChart],
                [PlotTitle.Name + unitText],
                [.. ids.Select(id => names[id])]
            ]));
            csvGrids.Add(row);
        }
        {
            var row = new List<ICsvGrid<string>>(1);
            row.Add(new StackedColumns<string>(
                ids.Select(id => plotData[id]
                    .Select(d => ReportCsvUtility.ConvertDouble(d)))
                        .ToList(), ""));
            csvGrids.Add(row);
        }

        Data = new NestedGrid<string>(csvGrids, "");

        // startRep is used only here, passed through to the chart builder.
        var plot = _plotService.CreateBarChart(plotData, traceColor, names, DataSeriesSource.XAxisTitle,
            unit.HasValue ? Channel.GetUnitName(unit.Value) : string.Empty,
            PlotTitle.Name, ShowXAxis, ShowLegend, startRep);

        return new PlotImageModel(plot);
    }
}
