/*
 * Version 1 shape of the plot configuration file, filled by JSON deserialization and then mapped
 * to PlotConfigurationFile. Its fields match the current model one to one, so conversion copies
 * each value.
 */
using FileReader.Json;
using FileReader.PlotConfiguration.Models.FileVersions;
namespace FileReader.PlotConfiguration.Models.FileVersions;

public class PlotConfigurationFileV1 : VersionedJsonModel<PlotConfigurationFile>
{
    private const int VERSION = 1;

    /// <summary>
    /// A collection of individual stand alone plots.
    /// </summary>
    public List<FilePlot> Plots { get; set; } = [];

    /// <summary>
    /// A collection of stacked plots.
    /// </summary>
    public List<FileStackedPlot> StackedPlots { get; set; } = [];

    public bool IsAutoScale { get; set; }

    public double LowerXAxisVisibility { get; set; }

    public double UpperXAxisVisibility { get; set; }

    public PlotConfigurationFileV1() :
        base(VERSION)
    {
    }

    /// <summary>
    /// The lists are handed over and not copied, so this object and the new model share the same
    /// plot lists.
    /// </summary>
    internal override PlotConfigurationFile ConvertToLatestModelVersion()
    {
        return new PlotConfigurationFile()
        {
            Plots = Plots,
            StackedPlots = StackedPlots,
            IsAutoScale = IsAutoScale,
            LowerXAxisVisibility = LowerXAxisVisibility,
            UpperXAxisVisibility = UpperXAxisVisibility,
        };
    }
}
