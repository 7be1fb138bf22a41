using FileReader.Interface;
using Plotter.Model;

namespace EldaDex.Models.Interfaces;

/// <summary>
/// A model shared by the plotter and the file readers and writers.
/// </summary>
public interface IMasterBridgeEventMarker : IPlotterEventMarker, IFileEventMarker
{
}
