/*
 * Base view model for the collapsible overlays; it renders through CollapsiblePlotAnnotationView
 * and adds an opacity defaulting to 1 and a Visibility-typed IsExpanded, neither raising change
 * notification.
 */
using SciChart.Charting.Model.ChartSeries;
using System;
using System.Windows;

namespace Plotter.ViewModel.Annotations
{
    public class CollapsiblePlotAnnotationViewModel : CustomAnnotationViewModel
    {
        public double BackgroundOpacity { get; set; } = 1;

        public CollapsiblePlotAnnotationViewModel() : base()
        {
            
        }

        public override Type ViewType => typeof(View.Annotations.CollapsiblePlotAnnotationView);

        public Visibility IsExpanded { get; set; }
    }
}
