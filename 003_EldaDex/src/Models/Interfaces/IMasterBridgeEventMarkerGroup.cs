using FileReader.Interface;
using Plotter.Interface;

namespace EldaDex.Models.Interfaces;

/// <summary>
/// A model shared by the plotter and the file readers and writers.
/// </summary>
public interface IMasterBridgeEventMarkerGroup : IPlotterEventMarkerGroup, IFileEventMarkerGroup
{
}
