/*
 * Shows a fixed title string through the PlotTitle view as a custom annotation at the plot area's
 * left edge (relative X1 of 0).
 */
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;
using System;

namespace Plotter.ViewModel.Annotations
{
    internal class PlotTitleViewModel : CustomAnnotationViewModel
    {

        #region Public Properties

        public string PlotTitle { get; }
        
        #endregion

        #region Constructors

        public PlotTitleViewModel(string plotTitle) : base()
        {
            this.CoordinateMode = AnnotationCoordinateMode.Relative;
            this.X1 = 0;
            // Set only here; the property has no setter, so a different title needs a new
            // instance.
            this.PlotTitle = plotTitle;
        }

        public override Type ViewType
        {
            get => typeof(View.Annotations.PlotTitle);
        }

        #endregion
    }
}
