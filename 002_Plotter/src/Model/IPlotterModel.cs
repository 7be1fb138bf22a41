/*
 * Pairs the Collection or Post plot mode with the plotter view model instance.
 */
using Plotter.ViewModel;
using Plotter.ViewModel.CrossSectional;

namespace Plotter.Model
{
    public enum PlotMode
    {
        Collection,
        Post
    }

    public interface IPlotterModel
    {
        PlotMode Mode { get; set; }
        PlotterViewModel PlotterViewModel { get; set; }
    }
}
