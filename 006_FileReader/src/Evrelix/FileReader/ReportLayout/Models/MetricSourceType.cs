/*
 * Metric source kinds: single channel is 0, comparison is 1, aggregate is 2.
 */
namespace Evrelix.FileReader.ReportLayout.Models;

public enum MetricSourceType
{
    SingleChannel = 0,
    Comparison = 1,
    Aggregate = 2
}
