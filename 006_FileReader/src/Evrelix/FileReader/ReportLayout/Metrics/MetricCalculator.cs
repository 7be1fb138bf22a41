/*
 * Groups two lists of MetricCalculation results, one for cycle metrics and one for cycle-point
 * metrics, both set once in the constructor.
 */
using Evrelix.FileReader.ReportLayout.Enums;
using Evrelix.FileReader.ReportLayout.Models;

namespace Evrelix.FileReader.ReportLayout.Metrics
{
    public class MetricCalculator
    {
        public int Version { get; } = 1;

        public MetricCalculator(
            List<MetricCalculation> cycleMetrics,
            List<MetricCalculation> cyclePointMetrics)
        {
            // Both lists are kept by reference; nothing is copied or checked for null here.
            CycleMetrics = cycleMetrics;
            CyclePointMetrics = cyclePointMetrics;
        }

        public List<MetricCalculation> CycleMetrics { get; }

        public List<MetricCalculation> CyclePointMetrics { get; }


    }
}
