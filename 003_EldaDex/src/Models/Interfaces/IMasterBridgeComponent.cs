using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using Plotter.Model;

namespace EldaDex.Models.Interfaces;

/// <summary>
/// A model shared by the plotter and the file readers and writers, which it informs.
/// </summary>
public interface IMasterBridgeComponent : IPlotterComponent, IFileComponent, IShpfInformer<IShpfComponentBuilder>
{
}
