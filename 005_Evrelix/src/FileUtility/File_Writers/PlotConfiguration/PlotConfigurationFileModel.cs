/*
 * Current in-memory shape of a plot configuration file: the x-axis visibility range, the autoscale
 * flag, plots and stacked plots. Through IBackwardsCompatibleModel it can also produce the oldest
 * format, PlotConfigurationFileModel_2_0_0, whose fields match it one to one.
 */
using FileReader.PlotConfiguration.Models.PlotVersions;
using FileReader.PlotConfiguration.Models.StackedPlotVersions;
using Evrelix.FileUtility.File_Writers.Json;

namespace FileUtility.File_Writers.PlotConfiguration
{
  public class PlotConfigurationFileModel : IBackwardsCompatibleModel<PlotConfigurationFileModel_2_0_0>
  {
    /// <summary>
    /// Version is fixed at 1 and is not copied by ConvertToOldest; the target sets its own.
    /// </summary>
    public int Version { get; } = 1;
    public bool IsAutoScale { get; set; }
    public double LowerXAxisVisibility { get; set; }
    public double UpperXAxisVisibility { get; set; }
    public List<FilePlotV2> Plots { get; } = new();
    public List<FileStackedPlotV1> StackedPlots { get; } = new();

    public PlotConfigurationFileModel_2_0_0 ConvertToOldest()
    {
      var plotConfigurationFileModelVersion1 = new PlotConfigurationFileModel_2_0_0();
      
      // AddRange copies references, so both models share the same plot objects.
      plotConfigurationFileModelVersion1.Plots.AddRange(Plots);
      plotConfigurationFileModelVersion1.StackedPlots.AddRange(StackedPlots);
      plotConfigurationFileModelVersion1.IsAutoScale = IsAutoScale;
      plotConfigurationFileModelVersion1.LowerXAxisVisibility = LowerXAxisVisibility;
      plotConfigurationFileModelVersion1.UpperXAxisVisibility = UpperXAxisVisibility;
      
      return plotConfigurationFileModelVersion1;
    }
  }
}
