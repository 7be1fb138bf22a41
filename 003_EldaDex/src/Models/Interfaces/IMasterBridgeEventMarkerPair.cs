using FileReader.Interface;
using Evrelix.Plotter.Model;

namespace EldaDex.Models.Interfaces;

/// <summary>
/// A model shared by the plotter and the file readers and writers.
/// </summary>
public interface IMasterBridgeEventMarkerPair : IPlotterEventMarkerPair, IFileEventMarkerPair
{
}
