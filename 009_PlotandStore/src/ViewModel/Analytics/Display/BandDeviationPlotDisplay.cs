/*
 * Builds a band-deviation plot of one metric source's cycle: it calculates the per-point average
 * and the standard deviation for the cycle, and pairs them by index into a mean line and an
 * upper/lower band. GetPdfContentAsync needs MetricSourceBinding set first. Along the way it
 * replaces Data with a CSV grid of the same points. It then hands the points to the plot service
 * and colours the line with the binding's colour and the band by the current application theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using FileUtility.File_Writers.Csv.Csv_Grid;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using SolmeLix.Channels;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Display;

/// <summary>
/// Report tile that plots a channel's cycle average with a band one standard deviation either side.
/// </summary>
public class BandDeviationPlotDisplay : IReportDisplay
{
    public int RowSpan { get; set; } = 1;

    public int ColumnSpan { get; set; } = 1;

    public ICsvGrid<string> Data { get; private set; } = new EmptyGrid<string>();

    private readonly AnalyticsPlotService _plotService;

    public BandDeviationPlotDisplay(AnalyticsPlotService plotService)
    {
        _plotService = plotService;
        // The title is a delegate rather than a fixed string, so it reads MetricSourceBinding when
        // invoked and a binding assigned after construction still shapes the name; without a
        // non-empty source name it falls back to the generic resource.
        PlotTitle = new DisplayNameModel(() =>
        {
            if (!string.IsNullOrEmpty(MetricSourceBinding?.MetricSource.Name))
            {
                return string.Format(
                    Resources._0AverageActivation,
                    MetricSourceBinding.MetricSource.Name);
            }

            return Resources.AverageActivation;
        });
    }

    public DisplayNameModel PlotTitle { get; }

    public MetricSourceBinding? MetricSourceBinding { get; set; }

    public async Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep)
    {
        if (MetricSourceBinding == null)
        {
            throw new InvalidOperationException("Channel information not initalized");
        }

        // The average and standard deviation are two separate calculations over the same source,
        // and the loop below pairs them only by index.
        var calculationResult = await MetricSourceBinding.MetricSource.CalculateCyclePointChannelMetricAsync(metricCalculator,
            CalculationType.Average);

        var standardDeviationsResult = await MetricSourceBinding.MetricSource.CalculateCyclePointChannelMetricAsync(
            metricCalculator,
            CalculationType.StandardDeviation);

        // Index pairing needs equal lengths; a mismatch throws rather than misaligning points or
        // reading past the shorter list.
        if (calculationResult.Values.Count != standardDeviationsResult.Values.Count)
        {
            throw new InvalidOperationException("Cannot create plot for channel: must have the same number of data " +
                                                "points in the cycle average and standard deviation lists");
        }

        var avgPoints = new List<(double time, double value)>(standardDeviationsResult.Values.Count);
        var errorPoints = new List<(double time, (double high, double low) errorValues)>(standardDeviationsResult.Values.Count);

        // Spreads the points evenly over 0 to 100 percent of the cycle, e.g. 50 points give a step
        // of 2 and times 0, 2, ..., 98, so the last point sits one step short of 100.
        var timeStepMultiplier = 100d / standardDeviationsResult.Values.Count;
        for (var i = 0; i < standardDeviationsResult.Values.Count; i++)
        {
            var time = timeStepMultiplier * i;
            var avgValue = calculationResult.Values[i];
            var standardDeviationValue = standardDeviationsResult.Values[i];
            avgPoints.Add((time, avgValue));
            // The band is mean ± one deviation, stored as (high, low): an average of 10 with a
            // deviation of 2 gives (12, 8).
            errorPoints.Add((time, (avgValue + standardDeviationValue, avgValue - standardDeviationValue)));
        }

        var unit = ReportFormat.DisplayUnitText(calculationResult.Unit);
        List<IEnumerable<string>> csv =
        [
            [Resources.BandDeviationPlot],
            [PlotTitle.Name + unit],
            [Resources.Percent, Resources.Average, Resources.OneStandardDevDown,
                Resources.OneStandardDevUp],
        ];

        // Each data row is time, average, low, high; low is written before high to match the
        // header order of one deviation down then up.
        csv.AddRange(avgPoints.Zip(errorPoints)
            .Select(pair =>
                new[]
                {
                    ReportCsvUtility.ConvertDouble(pair.First.time),
                    ReportCsvUtility.ConvertDouble(pair.First.value),
                    ReportCsvUtility.ConvertDouble(pair.Second.errorValues.low),
                    ReportCsvUtility.ConvertDouble(pair.Second.errorValues.high)
                }));

        // The 4 matches the four columns in each data row.
        Data = new PopulatedGrid<string>([.. csv], 4);

        var plot =
            _plotService.CreateBandDeviationPlot(avgPoints, errorPoints, Resources.NormalizedTimeOfCycle,
                Channel.GetUnitName(calculationResult.Unit), PlotTitle.Name);
        plot.SetLineColor(MetricSourceBinding.Color);
        plot.SetBandFillColor(GetFillColor());

        return new PlotImageModel(plot);
    }

    /// <summary>
    /// Chooses a translucent band colour from the "Theme" application resource: alpha 200 of 255
    /// when it equals "LightMode", and a fainter alpha 100 for any other value.
    /// </summary>
    private static System.Windows.Media.Color GetFillColor()
    {
        if ((string)System.Windows.Application.Current.Resources["Theme"] == "LightMode")
        {
            return System.Windows.Media.Color.FromArgb(200, 204, 187, 68);
        }
        else
        {
            return System.Windows.Media.Color.FromArgb(100, 68, 119, 170);
        }
    }
}
