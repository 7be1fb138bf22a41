using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using System.Windows;

namespace Plotter.ViewModel.PlotModifiers
{
    /// <summary>
    /// Vertical drag on the Y axis zooms both ends of the visible range equally, with no anchoring
    /// to either half.
    /// </summary>
    internal class YAxisDragToFreeRangeModifier : YAxisDragModifier
    {
        protected override IRange CalculateScaledRange(
        Point currentPoint, Point lastPoint, bool isSecondHalf, IAxis axis)
        {
            // Calculate the ScaleFactor as the Delta of the mouse position over the axis length, as a fraction.
            double scaleFactor = -(lastPoint.Y - currentPoint.Y) / axis.ActualHeight;

            // The same fraction is applied to both ends. For example, a 20 px drag on a 200 px
            // axis gives 0.1, and the sign depends on the drag direction.
            IRange range = axis.VisibleRange.GrowBy(scaleFactor, scaleFactor);

            // Clip growth to axis.VisibleRangeLimit ("hard" limits for the VisibleRange)
            if (axis.VisibleRangeLimit != null)
            {
                range.ClipTo(axis.VisibleRangeLimit, axis.VisibleRangeLimitMode);
            }

            axis.InvalidateElement();
            return range;
        }
    }
}
