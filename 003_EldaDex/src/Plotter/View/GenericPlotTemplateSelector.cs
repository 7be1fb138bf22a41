/*
 * Picks which of its settable DataTemplates displays a plot view model, by testing the item's
 * runtime type.
 */
using Plotter.ViewModel.CrossSectional.BigNumber;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.Plots.DonutChart;
using Plotter.ViewModel.Plots.StripeCharts;
using System.Windows;
using System.Windows.Controls;

namespace EldaDex.Plotter.View
{
    public class GenericPlotTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SciChartTemplate { get; set; }
        public DataTemplate BigNumberTemplate { get; set; }
        public DataTemplate TableTemplate { get; set; }
        public DataTemplate DonutSurfaceTemplate { get; set; }
        public DataTemplate StackedDonutTemplate { get; set; }
        public DataTemplate TimelineStripeTemplate { get; set; }
        /// <summary>
        /// Checks run in order and the first match wins, so an item matching several checks gets
        /// the earlier template. Null gets no template, and any other type falls back to the base
        /// selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null) return null;
            if (item is TimelineStripeChartViewModel) return TimelineStripeTemplate;
            if (item is BigNumberViewModel) return BigNumberTemplate;
            if (item is BaseSinglePlotViewModel) return SciChartTemplate;
            if (item is DonutChartPlotViewModel) return DonutSurfaceTemplate;
            if (item is StackedDonutPlotViewModel) return StackedDonutTemplate;
            return base.SelectTemplate(item, container);
        }
    }
}
