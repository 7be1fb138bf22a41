/*
 * Groups several per-component color map settings into one stacked set with shared legend, label,
 * legend range and palette choices. Only the shared legend and label flags can change after
 * construction.
 */
using System.Collections.Generic;
using Plotter.Model;
using Plotter.ViewModel.CrossSectional.ColorMap;

namespace EldaDex.Plotter.Utility
{
    public class StackedMaizeColorMapProperties : IStackedColorMapProperties
    {
        #region IStackedColorMapProperties Members

        public List<IColorMapProperties> ColorMaps { get; }
        public bool IsSharedLegendOn { get; set; }
        public bool AreLabelsOn { get; set; }
        public (double LowestValue, double HighestValue) LegendMinMax { get; }
        public ColorMapColorPaletteType ColorPaletteType { get; }

        #endregion

        public StackedMaizeColorMapProperties(List<IColorMapProperties> colorMaps, bool isSharedLegendOn, bool areLabelsOn,
                                              (double LegendMin, double LegendMax) legendMinMax, ColorMapColorPaletteType colorPaletteType)
        {
            // The list is kept by reference, so later changes the caller makes to it show up
            // through ColorMaps.
            ColorMaps = colorMaps;
            IsSharedLegendOn = isSharedLegendOn;
            AreLabelsOn = areLabelsOn;
            LegendMinMax = legendMinMax;
            ColorPaletteType = colorPaletteType;
        }
    }
}
