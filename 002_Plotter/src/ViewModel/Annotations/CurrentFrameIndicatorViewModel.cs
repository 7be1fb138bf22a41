/*
 * Vertical line annotation preset with a fixed opaque stroke 2 pixels thick and Y1 of 0, plus a
 * plain settable Name that raises no change notification.
 */
using SciChart.Charting.Model.ChartSeries;
using System.Windows;
using System.Windows.Media;

namespace Plotter.ViewModel.Annotations
{
    internal class CurrentFrameIndicatorViewModel : VerticalLineAnnotationViewModel
    {

        public CurrentFrameIndicatorViewModel() : base() 
        {
            Stroke = Color.FromArgb(255, 255, 165, 0);
            StrokeThickness = 2;
            Y1 = 0;
        }

        public string Name { get; set; }
    }
}
