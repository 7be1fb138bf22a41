/*
 * Maps a plot view model to its template: the stacked-plot template for
 * MultiSurfaceStackedPlotViewModel and the single-plot template for SingleSurfacePlotViewModel. A
 * null item gets null from this selector, and other types get null from the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Plotter.ViewModel.Overlay;
using Plotter.ViewModel.Plots;

namespace Plotter.View.TemplateSelectors
{
    /// <inheritdoc />
    public class PlotContainerTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StackedPlotTemplate { get; set; }
        public DataTemplate SinglePlotTemplate { get; set; }

        /// <inheritdoc />
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            // The stacked check comes first, so an item matching both types gets the stacked
            // template.
            if (item is MultiSurfaceStackedPlotViewModel)
            {
                return StackedPlotTemplate;
            }

            if (item is SingleSurfacePlotViewModel)
            {
                return SinglePlotTemplate;
            }

            return base.SelectTemplate(item, container);

        }
    }
}
