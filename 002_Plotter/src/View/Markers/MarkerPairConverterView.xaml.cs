/*
 * Keeps two marker lists scrolled together: a wheel turn over either list moves that list's own
 * scroll viewer, and when either list scrolls, the other list's scroll viewer is set to the same
 * vertical offset so their rows stay side by side.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SciChart.Charting.Common.Extensions;

namespace Plotter.View.Markers
{
    /// <summary>
    /// Interaction logic for MarkerPairConverterView.xaml
    /// </summary>
    public partial class MarkerPairConverterView : UserControl
    {
        /// <summary>
        /// Creates an instance of <see cref="MarkerPairConverterView"/>
        /// </summary>
        public MarkerPairConverterView()
        {
            InitializeComponent();

            // Both lists share one wheel handler, which tells them apart by comparing the sender.
            Marker1List.PreviewMouseWheel += PreviewMouseWheel;
            Marker2List.PreviewMouseWheel += PreviewMouseWheel;
        }

        /// <summary>
        /// Copies the scrolled list's offset to the other list; if that list has no ScrollViewer
        /// yet, the null check skips the copy.
        /// </summary>
        private void ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (sender == Marker1List)
                Marker2List.FindVisualChild<ScrollViewer>()?.ScrollToVerticalOffset(e.VerticalOffset);
            else
                Marker1List.FindVisualChild<ScrollViewer>()?.ScrollToVerticalOffset(e.VerticalOffset);
        }

        private void PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender == Marker1List) {
                var scrollViewer = Marker1List.FindVisualChild<ScrollViewer>();
                // Subtracting Delta moves up on a positive wheel delta, for example an offset of
                // 300 with Delta 120 becomes 180.
                scrollViewer?.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            }
            if (sender == Marker2List) {
                var scrollViewer = Marker2List.FindVisualChild<ScrollViewer>();
                scrollViewer?.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            }
        }
    }
}
