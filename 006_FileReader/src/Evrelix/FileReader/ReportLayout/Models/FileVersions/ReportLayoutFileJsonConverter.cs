/*
 * Reads the top-level report layout file from versioned JSON. Version 1 yields ReportLayoutFileV1,
 * whose list of page layouts becomes the ReportLayoutFile, and any other version throws.
 */
using FileReader.Json;
using System.Collections.Generic;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.FileVersions;

internal class ReportLayoutFileJsonConverter : VersionedJsonReadConverter<ReportLayoutFile>
{
    protected override VersionedJsonModel<ReportLayoutFile> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1: return JsonSerializer.Deserialize<ReportLayoutFileV1>(ref reader, options);
            default: throw GetUnknownVersionException(modelVersion);
        }
    }
}

public class ReportLayoutFileV1 : VersionedJsonModel<ReportLayoutFile>
{
    public ReportLayoutFileV1() : base(1) { }

    public IReadOnlyList<PageLayout> Pages { get; set; }

    internal override ReportLayoutFile ConvertToLatestModelVersion()
    {
        // The deserialized list is handed over as is, so a file without Pages passes null.
        return new(Pages);
    }
}
