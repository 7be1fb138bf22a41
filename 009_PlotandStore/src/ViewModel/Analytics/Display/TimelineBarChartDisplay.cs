/*
 * Builds a report display that draws, for each bound metric source, a threshold on/off series
 * across one normalized cycle as a timeline stripe chart, and stores the same series as a CSV
 * grid. GetPdfContentAsync walks MetricSourceBindings in order, calls ConstructPlotDataAsync for
 * each one, requires all sources to share one unit, and keys each series by a fresh Guid. The ids
 * list keeps binding order so the CSV blocks follow the plot order. Data is replaced on every
 * call, so it holds the most recent render, and it is an empty grid before the first call.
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
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Display;

public class TimelineBarChartDisplay : IReportDisplay
{
    /// <summary>
    /// Used only at the end of GetPdfContentAsync to render the stripe chart.
    /// </summary>
    private readonly AnalyticsPlotService _plotService;

    public TimelineBarChartDisplay(AnalyticsPlotService plotService)
    {
        _plotService = plotService;
        PlotTitle = new DisplayNameModel(() => Resources.ActivationTimeline);
    }

    /// <summary>
    ///     The row span in a 1x1 report layout grid that the display will
    ///     take up in the report
    /// </summary>
    public int RowSpan { get; set; } = 1;
    /// <summary>
    ///     The column span in a 1x1 report layout grid that the display will
    ///     be allowed to take up in the report
    /// </summary>
    public int ColumnSpan { get; set; } = 1;

    /// <summary>
    ///     The title of the plot
    /// </summary>
    public DisplayNameModel PlotTitle { get; }

    /// <summary>
    ///     The metric sources to display
    /// </summary>
    public ObservableCollection<MetricSourceBinding> MetricSourceBindings { get; init; } = new();

    /// <inheritdoc />
    public ICsvGrid<string> Data { get; private set; } = new EmptyGrid<string>();

    /// <summary>
    ///     Adds a legend to the plot
    /// </summary>
    public bool ShowLegend { get; set; }

    /// <inheritdoc />
    public async Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep)
    {
        // With no bindings there would be no traces and no unit to show, so the call fails
        // instead.
        if (MetricSourceBindings.Count == 0)
        {
            throw new InvalidOperationException("Channel information not initialized");
        }

        // Construct plotter input
        var plotData = new Dictionary<Guid, List<(double NormalizedTime, bool On)>>();
        var traceColors = new List<Color>();
        var channelNames = new Dictionary<Guid, string>();
        // Starts null and takes the first source's unit; each later source must equal it, so units
        // of mV, mV and % would throw on the third source.
        Units? unit = null;

        // Name ordered IDs so the data is written in the same order as the plot
        var ids = new List<Guid>();
        for (var index = 0; index < MetricSourceBindings.Count; index++)
        {
            var trace = MetricSourceBindings[index];
            // A new Guid per binding keeps two bindings with the same metric source apart in
            // plotData and channelNames.
            var id = Guid.NewGuid();

            // Construct plot data for requested channel
            var metricSource = trace.MetricSource;
            var (traceData, traceUnit) = await ConstructPlotDataAsync(metricCalculator, metricSource);

            // Validate unit with previous channels
            if (unit is null)
            {
                unit = traceUnit;
            }
            else if (!unit.Equals(traceUnit))
            {
                throw new InvalidOperationException(
                    "Cannot create plot for multiple channels with different units");
            }

            // The ids list drives the CSV block order below, so it must be filled in the same loop
            // as the dictionaries.
            ids.Add(id);
            plotData.Add(id, traceData);
            traceColors.Add(trace.Color);
            channelNames.Add(id, metricSource.Name);
        }

        // The outer grid has two rows: the first holds a block with the plot type and title, and
        // the second holds one block per trace in ids order.
        Data = new NestedGrid<string>(new List<List<ICsvGrid<string>>>(2)
        {
            new(1)
            {
                new PopulatedGrid<string>(new List<IEnumerable<string>>
                {
                    // Plot type
                    new[] { Resources.TimelineBarChart },
                    // Plot title
                    new[] { PlotTitle.Name }
                })
            },
            ids.Select(id =>
                {
                    var id1 = id;

                    // Each trace block has a header of the source name and the on/off label, then
                    // one row per point with its normalized time and 1 or 0.
                    var res = new List<IEnumerable<string>>();

                    // Header
                    res.Add(new[] { channelNames[id1], Resources.OnOff }
                        .Select(x => x).ToList());

                    // Data
                    res.AddRange(
                        plotData[id1]
                            .Select(
                                data =>
                                    new[]
                                    {
                                        ReportCsvUtility.ConvertDouble(data.NormalizedTime),
                                        data.On ? "1" : "0"
                                    }));

                    return new PopulatedGrid<string>(new List<IEnumerable<string>>(res));
                })
                .ToList<ICsvGrid<string>>()
        }, "", false);

        // Create the plot
        return new PlotImageModel(_plotService.CreateTimelineStripeChart(
            plotData,
            traceColors,
            channelNames,
            Resources.NormalizedTimeOfCycle,
            PlotTitle.Name,
            ShowLegend,
            unit.HasValue ? Channel.GetUnitName(unit.Value) : string.Empty));
    }


    public async Task<(List<(double NormalizedTime, bool On)> plotData, Units Unit)> ConstructPlotDataAsync(
        IMetricCalculator metricCalculator,
        IMetricSource metricSource)
    {
        // Threshold calculation gives one value per sample across the cycle.
        var channel = await metricSource.CalculateCyclePointChannelMetricAsync(metricCalculator,
            CalculationType.Threshold);
        var plotData = new List<(double NormalizedTime, bool On)>(channel.Values.Count);

        // Spreads N samples evenly over 0 to 100, so sample i sits at 100*i/N; with N = 4 the
        // times are 0, 25, 50 and 75. With N = 0 the division gives infinity, but the loop never
        // runs.
        var samplePeriod = 100.0 / channel.Values.Count;
        for (var i = 0; i < channel.Values.Count; i++)
        {
            var normalizedTime = samplePeriod * i;
            // Only a value of exactly 1 counts as on; any other value is off.
            var on = channel.Values[i] == 1;
            plotData.Add((normalizedTime, on));
        }

        // The closing point ends the last stripe at 100, so with N = 4 the final on or off span
        // runs from 75 to 100.
        plotData.Add((100.0, false));

        // The unit is returned so the caller can check that all sources agree.
        return (plotData, channel.Unit);
    }
}
