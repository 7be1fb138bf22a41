/*
 * Reads a display title from versioned JSON. Version 1 is deserialized into DisplayNameTitleV1,
 * other versions throw, and the DTO's name override and tooltip become a DisplayNameTitle.
 */
using FileReader.Json;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayVersions;

internal class DisplayNameTitleJsonConverter : VersionedJsonReadConverter<DisplayNameTitle>
{
    protected override VersionedJsonModel<DisplayNameTitle> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1: return JsonSerializer.Deserialize<DisplayNameTitleV1>(ref reader, options);
            default: throw GetUnknownVersionException(modelVersion);
        }
    }
}

public class DisplayNameTitleV1 : VersionedJsonModel<DisplayNameTitle>
{
    public DisplayNameTitleV1() : base(1) { }

    public string NameOverride { get; set; }
    public string Tooltip { get; set; }

    internal override DisplayNameTitle ConvertToLatestModelVersion()
    {
        // Either string stays null when its property is missing from the JSON, and is passed on as
        // null.
        return new(NameOverride, Tooltip);
    }
}
