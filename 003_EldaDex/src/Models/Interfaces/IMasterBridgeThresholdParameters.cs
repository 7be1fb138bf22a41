using Plotter.Models;

namespace EldaDex.Models.Interfaces;

/// <summary>
/// The threshold parameters as the plotter takes them.
/// </summary>
public interface IMasterBridgeThresholdParameters : IPlotterThresholdParameters
{
}
