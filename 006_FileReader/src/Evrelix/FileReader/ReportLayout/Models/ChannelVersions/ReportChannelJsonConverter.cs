/*
 * Reads a report channel from versioned JSON. GetVersionedModel receives the stored model version
 * and deserializes version 1 into ReportChannelV1, whose ConvertToLatestModelVersion builds the
 * ReportChannel from the placeholder id and name.
 */
using FileReader.Json;
using System;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.ChannelVersions;

internal class ReportChannelJsonConverter : VersionedJsonReadConverter<ReportChannel>
{
    protected override VersionedJsonModel<ReportChannel> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1: return JsonSerializer.Deserialize<ReportChannelV1>(ref reader, options);
            // Any other version, such as 2, throws rather than being read with the version 1
            // shape.
            default: throw GetUnknownVersionException(modelVersion);
        }
    }
}

public class ReportChannelV1 : VersionedJsonModel<ReportChannel>
{
    public ReportChannelV1() : base(1) { }

    public Guid PlaceholderId { get; set; }
    public string Name { get; set; }

    internal override ReportChannel ConvertToLatestModelVersion()
    {
        return new(PlaceholderId, Name);
    }
}
