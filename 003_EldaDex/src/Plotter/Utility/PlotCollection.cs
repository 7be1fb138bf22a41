/*
 * Holds a collection type and a list of plot id strings; the list starts empty and can be
 * replaced.
 */
using System.Collections.Generic;

namespace EldaDex.Plotter.Utility
{
    public class PlotCollection
    {
        public PlotCollection(PlotCollectionType type)
        {
            PlotIds = new List<string>();
            Type = type;
        }

        public List<string> PlotIds { get; set; }
        public PlotCollectionType Type { get; }
    }
}
