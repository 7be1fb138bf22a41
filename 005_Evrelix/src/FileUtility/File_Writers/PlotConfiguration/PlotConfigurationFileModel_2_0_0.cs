/*
 * Oldest plot configuration file format, produced by PlotConfigurationFileModel.ConvertToOldest.
 * Its lists are get-only and are filled in place.
 */
using FileReader.PlotConfiguration.Models.PlotVersions;
using FileReader.PlotConfiguration.Models.StackedPlotVersions;

namespace FileUtility.File_Writers.PlotConfiguration
{
  public class PlotConfigurationFileModel_2_0_0
  {
    public int Version { get; } = 1;
    public bool IsAutoScale { get; set; }
    public double LowerXAxisVisibility { get; set; }
    public double UpperXAxisVisibility { get; set; }
    public List<FilePlotV2> Plots { get; } = new();
    public List<FileStackedPlotV1> StackedPlots { get; } = new();
  }
}
