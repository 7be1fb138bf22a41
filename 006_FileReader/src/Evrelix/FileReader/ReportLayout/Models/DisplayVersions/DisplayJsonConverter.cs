/*
 * Reads a display from versioned JSON. Version 1 becomes DisplayV1, whose row and column spans,
 * row and column indexes and display data go into a Display in that order; any other version
 * throws.
 */
using FileReader.Json;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayVersions;

internal class DisplayJsonConverter : VersionedJsonReadConverter<Display>
{
    protected override VersionedJsonModel<Display> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion)
    {
        switch (modelVersion)
        {
            case 1: return JsonSerializer.Deserialize<DisplayV1>(ref reader, options);
            default: throw GetUnknownVersionException(modelVersion);
        }
    }
}

public class DisplayV1 : VersionedJsonModel<Display>
{
    public DisplayV1() : base(1) { }

    public int RowSpan { get; set; }

    public int ColumnSpan { get; set; }

    public int RowIndex { get; set; }

    public int ColumnIndex { get; set; }
    /// <summary>
    /// This property is read with the same options, so those options must hold a converter for the
    /// IDisplayData interface or it cannot be read.
    /// </summary>
    public IDisplayData Data { get; set; }

    internal override Display ConvertToLatestModelVersion()
    {
        return new Display(RowSpan, ColumnSpan, RowIndex, ColumnIndex, Data);
    }
}
