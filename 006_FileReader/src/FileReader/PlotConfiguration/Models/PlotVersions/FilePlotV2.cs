using FileReader.Json;
using FileReader.PlotConfiguration.Enums;
namespace FileReader.PlotConfiguration.Models.PlotVersions;

public class FilePlotV2 : VersionedJsonModel<FilePlot>
{
    private const int VERSION = 2;

    public FilePlotV2() :
        base(VERSION)
    {
    }

    public PlotType Type { get; set; }

    public Guid PlotId { get; set; }

    public string? PlotTitle { get; set; }

    public Dictionary<Guid, bool>? ChannelGuidVisibility { get; set; }

    public List<double>? YThresholds { get; set; }

    public List<double>? YAxisBounds { get; set; }

    public bool MarkerNamesVisibility { get; set; }

    /// <summary>
    /// Version 2 matches the current model field for field; only the nullable collections can
    /// differ, and any that is missing is replaced with an empty collection.
    /// </summary>
    internal override FilePlot ConvertToLatestModelVersion()
    {
        return new FilePlot()
        {
            PlotId = PlotId,
            PlotTitle = PlotTitle,
            Type = Type,
            ChannelGuidVisibility = ChannelGuidVisibility ?? new Dictionary<Guid, bool>(),
            YThresholds = YThresholds ?? new List<double>(),
            YAxisBounds = YAxisBounds ?? new List<double>(),
            MarkerNamesVisibility = MarkerNamesVisibility,
        };
    }
}
