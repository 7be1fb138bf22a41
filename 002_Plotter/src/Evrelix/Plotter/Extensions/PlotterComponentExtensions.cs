using Plotter.Model;
using Plotter.Models;
using System.Collections.Generic;
using System.Linq;

namespace Evrelix.Plotter.Extensions
{
    static class PlotterComponentExtensions
    {
        /// <summary>
        /// Copies each component with its channels, so changes to the copies leave the originals as they are.
        /// </summary>
        public static List<IPlotterComponent> DeepCopy(this IEnumerable<IPlotterComponent> components)
        {
            return components.Select(component => (IPlotterComponent)new PlotterComponent(component)).ToList();
        }
    }
}
