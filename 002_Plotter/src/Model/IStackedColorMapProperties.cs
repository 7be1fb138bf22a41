/*
 * Describes a stack of color maps and their shared display options: an optional shared legend with
 * its value range, label visibility and palette.
 */
using System.Collections.Generic;
using Plotter.ViewModel.CrossSectional.ColorMap;

namespace Plotter.Model
{
    public interface IStackedColorMapProperties
    {
        List<IColorMapProperties> ColorMaps { get; }
        bool IsSharedLegendOn { get; }
        bool AreLabelsOn { get; }
        (double LowestValue, double HighestValue) LegendMinMax { get; }
        ColorMapColorPaletteType ColorPaletteType { get; }
    }
}
