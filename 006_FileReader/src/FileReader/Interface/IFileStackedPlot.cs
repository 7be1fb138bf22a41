namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading a StackedPlot Object from a PlotConfigurationFile.
/// </summary>
public interface IFileStackedPlot
{
	/// <summary>
	/// Ordered list of plot ids to apply stacking to.
	/// </summary>
	IEnumerable<Guid> InnerPlotGuids { get; }
}
