/*
 * Plain holder that pairs a plot component and plot id with a selection flag, a color map limit
 * and channel indices.
 */
using System;
using Plotter.Model;

namespace EldaDex.Plotter.Utility
{
    public class MaizeColorMapPreStreamInfo
    {
        public IPlotterComponent Component { get; set; }

        public bool IsSelected { get; set; }

        public int MaxColorMaps { get; set; }

        public int[] ChannelIndices { get; set; }

        public Guid PlotId { get; set; }
    }
}
