using Plotter.Enums;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Utility.Mouse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Plotter.ViewModel.PlotModifiers
{
    /// <summary>
    /// Hit testing on the event marker series. A marker is a vertical line, so only the X
    /// distance to the mouse counts.
    /// </summary>
    internal static class MarkerSeriesExtensions
    {
        /// <summary>
        /// Pixels either side of a marker line that still count as a hit.
        /// </summary>
        private const double HitRadius = 5;

        /// <summary>
        /// Height of the marker labels drawn along the X axis (see LinePointMarker).
        /// </summary>
        private const double AxisLabelHeight = 20;

        /// <summary>
        /// Finds the marker nearest to the point in X, preferring markers on the given channels.
        /// IsHit is set when it lies within HitRadius; the index is -1 for an empty series.
        /// </summary>
        public static HitTestInfo HitTest(this IRenderableSeries markerSeries, Point point, IEnumerable<Guid> channelGuids)
        {
            var dataSeries = markerSeries.DataSeries;
            var calculator = markerSeries.XAxis.GetCurrentCoordinateCalculator();
            var indexes = Enumerable.Range(0, dataSeries.Count).ToList();
            var onChannels = indexes.Where(i => (dataSeries.Metadata[i] as EventMarkerDataPointMetadata)?.PlotterEventMarker?.Channels.Intersect(channelGuids).Any() == true).ToList();
            var candidates = onChannels.Any() ? onChannels : indexes;

            if (!candidates.Any())
            {
                return HitTestInfo.Empty;
            }

            int nearest = candidates.OrderBy(i => Math.Abs(calculator.GetCoordinate(Convert.ToDouble(dataSeries.XValues[i])) - point.X)).First();
            double distance = Math.Abs(calculator.GetCoordinate(Convert.ToDouble(dataSeries.XValues[nearest])) - point.X);
            return new HitTestInfo
            {
                DataSeriesIndex = nearest,
                IsHit = distance <= HitRadius,
                XValue = (IComparable)dataSeries.XValues[nearest],
                YValue = (IComparable)dataSeries.YValues[nearest],
                Metadata = dataSeries.Metadata[nearest],
                HitTestPoint = point,
                RenderableSeries = markerSeries
            };
        }

        /// <summary>
        /// Whether the markers can be picked where the mouse is under the current annotation type:
        /// never with None, only on the axis labels with Axis, anywhere on the line otherwise.
        /// </summary>
        public static bool MarkerAnnotationType(this IRenderableSeries markerSeries, ModifierMouseArgs args)
        {
            var annotationType = (markerSeries.DataContext as MarkersRenderableSeriesViewModel)?.MarkerPlotAnnotationType ?? MarkerPlotAnnotationType.AxisLine;
            return annotationType switch
            {
                MarkerPlotAnnotationType.None => false,
                MarkerPlotAnnotationType.Axis => args.MousePoint.Y >= ((markerSeries as FrameworkElement)?.ActualHeight ?? 0) - AxisLabelHeight,
                _ => true
            };
        }
    }
}
