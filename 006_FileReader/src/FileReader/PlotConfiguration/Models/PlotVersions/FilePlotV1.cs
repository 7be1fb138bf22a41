/*
 * Version 1 shape of a plot, read from JSON by PlotJsonConverter and mapped to FilePlot. It has no
 * MarkerNamesVisibility field, and its collections are nullable because the JSON may leave them
 * out.
 */
using FileReader.Json;
using FileReader.PlotConfiguration.Enums;
namespace FileReader.PlotConfiguration.Models.PlotVersions;

public class FilePlotV1 : VersionedJsonModel<FilePlot>
{
    private const int VERSION = 1;

    public FilePlotV1() :
        base(VERSION)
    {
    }

    public PlotType Type { get; set; }

    public Guid PlotId { get; set; }

    public string? PlotTitle { get; set; }

    public Dictionary<Guid, bool>? ChannelGuidVisibility { get; set; }

    public List<double>? YThresholds { get; set; }

    public List<double>? YAxisBounds { get; set; }

    /// <summary>
    /// Because version 1 has no marker-name setting, MarkerNamesVisibility is set to true for every
    /// plot converted from it.
    /// </summary>
    internal override FilePlot ConvertToLatestModelVersion()
    {
        // Any collection missing from the JSON comes through as null and is replaced with an empty
        // collection.
        return new FilePlot()
        {
            PlotId = PlotId,
            PlotTitle = PlotTitle,
            Type = Type,
            ChannelGuidVisibility = ChannelGuidVisibility ?? new Dictionary<Guid, bool>(),
            YThresholds = YThresholds ?? new List<double>(),
            YAxisBounds = YAxisBounds ?? new List<double>(),
            MarkerNamesVisibility = true,
        };
    }
}
