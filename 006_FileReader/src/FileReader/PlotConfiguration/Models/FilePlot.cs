/*
 * Current in-memory form of one plot, which every versioned plot model converts into. Explicit
 * interface members expose the concrete dictionary and lists to IFilePlot as IDictionary and
 * IEnumerable, returning the same objects.
 */
using FileReader.Interface;
using FileReader.PlotConfiguration.Enums;

namespace FileReader.PlotConfiguration.Models;

public class FilePlot : IFilePlot
{
    public PlotType Type { get; set; }

    public Guid PlotId { get; set; }

    public string? PlotTitle { get; set; }

    /// <summary>
    /// Defaults to empty collections so a file that omits them yields empty lists.
    /// </summary>
    public Dictionary<Guid, bool> ChannelGuidVisibility { get; set; } = [];

    IDictionary<Guid, bool> IFilePlot.ChannelGuidVisibility => ChannelGuidVisibility;

    public List<double> YThresholds { get; set; } = [];
    IEnumerable<double> IFilePlot.YThresholds => YThresholds;

    public List<double> YAxisBounds { get; set; } = [];
    IEnumerable<double> IFilePlot.YAxisBounds => YAxisBounds;

    public bool MarkerNamesVisibility { get; set; }
}
