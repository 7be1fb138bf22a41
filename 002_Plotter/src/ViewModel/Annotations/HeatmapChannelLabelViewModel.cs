/*
 * Text annotation in Segoe UI with a settable RotateTransform for the view to bind; that property
 * raises no change notification.
 */
using SciChart.Charting.Model.ChartSeries;
using System.Windows;
using System.Windows.Media;

namespace Plotter.ViewModel.Annotations
{
    public class HeatmapChannelLabelViewModel : TextAnnotationViewModel
    {
        public RotateTransform RotateTransform { get; set; }

        public HeatmapChannelLabelViewModel() : base()
        {
            this.FontFamily = new FontFamily("Segoe UI");
        }
    }
}
