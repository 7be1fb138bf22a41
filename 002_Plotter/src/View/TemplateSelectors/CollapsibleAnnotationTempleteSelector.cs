/*
 * Picks the data template for a collapsible annotation by testing the item's runtime type against
 * three annotation view models, each mapped to a template property set from XAML. The checks run
 * in order, so an item that matches more than one gets the first template.
 */
using Plotter.ViewModel.Annotations;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.TemplateSelectors
{
    public class CollapsibleAnnotationTempleteSelector : DataTemplateSelector
    {
        public DataTemplate PlotLegendTemplate { get; set; }
        public DataTemplate PlotControlsTemplate { get; set; }
        public DataTemplate BarChartThresholdTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null) return null;

            if (item is PlotLegendViewModel)
                return PlotLegendTemplate;

            if (item is PlotControlsAnnotationViewModel)
                return PlotControlsTemplate;

            if (item is BarChartThresholdControlsAnnoatationViewModel)
                return BarChartThresholdTemplate;

            // Any other non-null item falls through to the base selector.
            return base.SelectTemplate(item, container);
        }
    }

}
