/*
 * Backs the collapsible plot legend, an overlay right-anchored at the plot area's right edge
 * (relative X1 of 1) that starts collapsed. It exposes an observable collection of channel labels,
 * so the view updates as labels are added or removed.
 */
using Plotter.View;
using Plotter.View.Annotations;
using Plotter.ViewModel.Utility;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;
using System.Collections.ObjectModel;
using System.Windows;

namespace Plotter.ViewModel.Annotations
{
    public class PlotLegendViewModel : CollapsiblePlotAnnotationViewModel
    {
        #region Public Properties

        public ObservableCollection<PlotLegendChannelLabelViewModel> LegendLabels { get; } = new ObservableCollection<PlotLegendChannelLabelViewModel>();

        #endregion
        #region Constructors
        public PlotLegendViewModel() : base()
        {
            this.CoordinateMode = AnnotationCoordinateMode.Relative;
            this.HorizontalAnchorPoint = HorizontalAnchorPoint.Right;
            this.X1 = 1;
            this.IsExpanded = Visibility.Collapsed;
        }
        /// <summary>
        /// Chains to the default constructor for placement, then ties the legend to the given Y
        /// axis.
        /// </summary>
        public PlotLegendViewModel(string yAxisId) : this()
        {
            this.YAxisId= yAxisId;
        }

        #endregion

        /// <summary>
        /// Plain settable value with no change notification.
        /// </summary>
        public int PlotIndex { get; set; }
    }
}
