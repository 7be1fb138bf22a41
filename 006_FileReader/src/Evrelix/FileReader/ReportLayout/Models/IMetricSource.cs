/*
 * Metric source contract with a Guid id and an integer color, plus three implementations
 * registered for JSON.
 */
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Models;

[JsonDerivedType(typeof(SingleChannelMetricSource))]
[JsonDerivedType(typeof(ComparisonMetricSource))]
[JsonDerivedType(typeof(AggregateMetricSource))]
public interface IMetricSource
{
    Guid Id { get; }
    int Color { get; }
}
