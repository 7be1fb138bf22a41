/*
 * Defines two render priorities; Normal is zero, so it is the default value.
 */
namespace Plotter.ViewModel.Plots;

public enum PlotRenderPriority
{
    Normal = 0,
    Low = 1
}
