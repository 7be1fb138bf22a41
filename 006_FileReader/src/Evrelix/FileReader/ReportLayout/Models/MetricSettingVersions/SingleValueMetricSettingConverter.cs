/*
 * Reads a single-value metric setting from versioned JSON, and any version other than 1 throws.
 * The DTO carries one calculation type for within a cycle, one for between cycles, and a
 * cycle-point flag, and passes the three in that order to SingleValueMetricSetting.
 */
using Evrelix.FileReader.ReportLayout.Enums;
using Evrelix.FileReader.ReportLayout.Models.MetricSourceBindingVersions;
using Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.AggregateVersions;
using FileReader.Json;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSettingVersions;

/// <summary>
/// Declared for SingleValueMetricSetting, and version 1 reads the
/// SingleValueMetricSettingV1 defined in this file.
/// </summary>
internal class SingleValueMetricSettingConverter : VersionedJsonReadConverter<SingleValueMetricSetting>
{
    protected override VersionedJsonModel<SingleValueMetricSetting> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1: return JsonSerializer.Deserialize<SingleValueMetricSettingV1>(ref reader, options);
            default: throw GetUnknownVersionException(modelVersion);
        }
    }
}

public class SingleValueMetricSettingV1 : VersionedJsonModel<SingleValueMetricSetting>
{
    public SingleValueMetricSettingV1() : base(1) { }

    /// <summary>
    /// Keep the within-cycle and between-cycle values in this order, here and in the constructor
    /// call. Both have the type CalculationType, so a swap would still compile.
    /// </summary>
    public CalculationType CalculationTypeWithinCycle { get; set; }

    public CalculationType CalculationTypeBetweenCycles { get; set; }
    public bool CyclePoint { get; set; }

    internal override SingleValueMetricSetting ConvertToLatestModelVersion()
    {
        return new(CalculationTypeWithinCycle, CalculationTypeBetweenCycles, CyclePoint);
    }
}
