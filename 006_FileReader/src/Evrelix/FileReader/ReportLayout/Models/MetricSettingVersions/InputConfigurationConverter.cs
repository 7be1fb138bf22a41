/*
 * Reads an input configuration from versioned JSON: version 1 becomes InputConfigurationV1 and any
 * other version throws. Its two flags, one for using a threshold and one for a global group
 * selector, go in that order into InputConfiguration, and either is false when missing.
 */
using FileReader.Json;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSettingVersions;

internal class InputConfigurationConverter : VersionedJsonReadConverter<InputConfiguration>
{
    protected override VersionedJsonModel<InputConfiguration> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1: return JsonSerializer.Deserialize<InputConfigurationV1>(ref reader, options);
            default: throw GetUnknownVersionException(modelVersion);
        }
    }
}

public class InputConfigurationV1 : VersionedJsonModel<InputConfiguration>
{
    public InputConfigurationV1() : base(1) { }

    public bool UsesThreshold { get; set; }
    public bool GlobalGroupSelector { get; set; }

    internal override InputConfiguration ConvertToLatestModelVersion()
    {
        return new(UsesThreshold, GlobalGroupSelector);
    }
}
