/*
 * Names the five palettes a color map can be drawn with.
 */
using SciChart.Charting.Visuals;

namespace Plotter.ViewModel.CrossSectional.ColorMap
{
    public enum ColorMapColorPaletteType
    {
        Hot,
        Viridis,
        Cividis,
        Plasma,
        Greens
    }
}
