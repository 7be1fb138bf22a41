/*
 * Builds a line-plot report item from one or more metric sources. For each binding it computes a
 * per-cycle-point channel and spreads its values over a 0–100 normalized cycle axis, keying each
 * series by a fresh Guid. GetPdfContentAsync needs at least one binding, and every source must
 * share one unit. It stores a CSV table of the series in Data, then returns the rendered plot
 * image. The plot title text is derived from CalculationType.
 */
using DevExpress.Mvvm;
using SolmeLix.Channels;
using SolmeLix.Utils;
using FileUtility.File_Writers.Csv.Csv_Grid;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Analytics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Media;

namespace Plot_and_Store.ViewModel.Analytics.Display
{
    public class LinePlotDisplay : IReportDisplay
    {
        public int RowSpan { get; set; } = 1;
        public int ColumnSpan { get; set; } = 1;
        public ObservableCollection<MetricSourceBinding> MetricSourceBindings { get; init; } = new();

        /// <summary>
        /// Stays an empty grid until GetPdfContentAsync runs past its unit checks; after that it
        /// holds the table from the most recent call.
        /// </summary>
        public ICsvGrid<string> Data { get; private set; } = new EmptyGrid<string>();

        private static readonly CalculationTypeEnumConverter _calculationTypeEnumConverter = new();

        private readonly AnalyticsPlotService _plotService;

        public LinePlotDisplay(AnalyticsPlotService plotService)
        {
            _plotService = plotService;
            // The title is supplied as a delegate over CalculationType rather than as a fixed
            // string.
            PlotTitle = new(() => _calculationTypeEnumConverter.ToString(CalculationType));
        }

        public DisplayNameModel PlotTitle { get; }
        
        public CalculationType CalculationType { get; set; }

        public async Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep)
        {
            if (MetricSourceBindings.Count == 0)
            {
                throw new InvalidOperationException("Channel information not initalized");
            }

            Dictionary<Guid, List<(double, double)>> plotData = new();
            List<Color> traceColors = new();
            Dictionary<Guid, string> channelNames = new();
            Units? unit = null;

            List<Guid> ids = new();
            for (int i = 0; i < MetricSourceBindings.Count; i++)
            {
                MetricSourceBinding metricSourceBinding = MetricSourceBindings[i];
                // A fresh Guid per binding keys the dictionaries, so two sources with the same
                // name cannot collide; ids keeps binding order for the CSV.
                Guid id = Guid.NewGuid();
                (var data, Units currentUnit) = await ConstructPlotDataAsync(metricCalculator, metricSourceBinding.MetricSource);
                // The first source fixes the unit, and any later mismatch throws before Data is
                // replaced.
                if (unit == null)
                {
                    unit = currentUnit;
                }
                else
                {
                    if (!unit.Equals(currentUnit))
                    {
                        throw new InvalidOperationException("Cannot create plot for multiple channels with different units");
                    }
                }

                ids.Add(id);
                plotData.Add(id, data);
                // traceColors is index-aligned with ids rather than keyed, so colours follow
                // binding order.
                traceColors.Add(metricSourceBinding.Color);
                channelNames.Add(id, metricSourceBinding.MetricSource.Name);
            }

            string unitText = unit != null ? ReportFormat.DisplayUnitText(unit.Value) : string.Empty;

            // The table holds a header block (plot label, then title plus unit text) followed by
            // one block per channel in binding order. Each channel block has a name/value header
            // row and then one row per point.
            Data = new NestedGrid<string>([
                [new PopulatedGrid<string>([
                    [Properties.Resources.LinePlot],
                    [PlotTitle.Name + unitText],
                ])],
                ids.Select(id => new PopulatedGrid<string>([
                    [channelNames[id], Properties.Resources.Value],
                    ..plotData[id].Select(data => new string[] 
                    {
                        ReportCsvUtility.ConvertDouble(data.Item1),
                        ReportCsvUtility.ConvertDouble(data.Item2),
                    })
                ])).ToList<ICsvGrid<string>>()
            ], "", false);

            // All traces go into a single dataset, passed as a one-element list.
            return new PlotImageModel(_plotService.CreateLinePlot(
                [plotData],
                traceColors,
                channelNames,
                Properties.Resources.NormalizedTimeOfCycle,
                unit != null ? Channel.GetUnitName(unit.Value) : string.Empty,
                PlotTitle.Name));
        }

        private async Task<(List<(double, double)>, Units)> ConstructPlotDataAsync(IMetricCalculator metricCalculator, IMetricSource metricSource)
        {
            CalculatedChannel calculatedChannel = await metricSource.CalculateCyclePointChannelMetricAsync(metricCalculator, CalculationType);
            // Spreads N points over 0 up to but excluding 100; with 4 values the offset is 25,
            // giving x values 0, 25, 50 and 75. With no values the loop never runs and the series
            // is empty.
            double offset = 100d / calculatedChannel.Values.Count;
            List<(double, double)> channelPlotData = new(calculatedChannel.Values.Count);
            for (int i = 0; i < calculatedChannel.Values.Count; i++)
            {
                double cycleTime = offset * i;
                double data = calculatedChannel.Values[i];
                channelPlotData.Add((cycleTime, data));
            }

            return (channelPlotData, calculatedChannel.Unit);
        }
    }
}
