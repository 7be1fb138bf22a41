/*
 * Empty UserControl base shared by the multi- and single-surface stacked plots.
 */
using System.Windows.Controls;

namespace Plotter.View.Plots
{
    public class BaseStackedPlot : UserControl
    {
        public BaseStackedPlot()
        {

        }
    }
}
