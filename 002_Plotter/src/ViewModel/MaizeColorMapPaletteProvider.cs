/*
 * Overrides heatmap cell colors so that chosen grid cells are drawn black, while every other cell
 * keeps the color the palette picked. A cell is chosen when its x index equals the X of a point in
 * the first column of the supplied grid and its y index equals the Y of a point in the first row.
 */
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Drawing;
using System.Windows.Media;

namespace Plotter.ViewModel
{
    public class MaizeColorMapPaletteProvider :IHeatmapPaletteProvider 
    {
        Point[,] realValuePositions = new Point[4, 4];

        public MaizeColorMapPaletteProvider(Point[,] positions) {
            this.realValuePositions = positions;
        }
        public void OnBeginSeriesDraw(IRenderableSeries rSeries)
        {
            
        }

        public System.Windows.Media.Color? OverrideCellColor(IRenderableSeries rSeries, int xIndex, int yIndex, IComparable zValue, System.Windows.Media.Color cellColor, IPointMetadata metadata)
        {
            if (this.IsMaizePosition(xIndex, yIndex)) {
               return System.Windows.Media.Color.FromRgb(0, 0, 0);
            }
            return cellColor;
        }
        /// <summary>
        /// The x and y matches are found independently, so any listed x combined with any listed y
        /// counts as a marked cell, not only the exact point pairs.
        /// </summary>
        private bool IsMaizePosition(int x, int y) {
            bool status1 = false, status2 = false;
            for (int i = 0; i < realValuePositions.GetLength(0); i++)
            {
                if (realValuePositions[i, 0].X == x) {
                    status1 = true;
                }
                if (realValuePositions[0, i].Y == y) {
                    status2 = true;
                }
            }
            return status1 & status2;
        }
    }
}
