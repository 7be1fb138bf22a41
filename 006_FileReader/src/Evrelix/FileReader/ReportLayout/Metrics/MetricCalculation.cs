/*
 * Holds one calculation result for a report channel: its calculation kind, numeric values and
 * unit, all fixed in the constructor.
 */
using FileReader.Shpf.Enums;
using Evrelix.FileReader.ReportLayout.Enums;
using Evrelix.FileReader.ReportLayout.Models;

namespace Evrelix.FileReader.ReportLayout.Metrics
{
    public class MetricCalculation
    {
        public int Version { get; } = 1;

        public MetricCalculation(
            Guid reportChannelId,
            CalculationType calculationType,
            List<double> data,
            Unit unit)
        {
            ReportChannelId = reportChannelId;
            CalculationType = calculationType;
            // Stores the caller's list itself, not a copy, so later edits to that list show
            // through Data.
            Data = data;
            Unit = unit;
        }

        public Guid ReportChannelId { get; }

        public CalculationType CalculationType { get; }

        public List<double> Data { get; }

        public Unit Unit { get; }
    }
}
