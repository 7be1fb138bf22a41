/*
 * Shows a tooltip over event markers, holding the marker's label, the hovered time and each shown
 * line channel's value at that time. On each master mouse move it hit-tests the surface's first
 * scatter series at the Y pixel of data 0, checks that the marker is visible, editable, on a shown
 * channel and accepted by MarkerAnnotationType, and records the result with the marker's label.
 * The tooltip text is written into the marker's metadata there. IsHitPointValid later lets the
 * base TooltipModifier show a tooltip only for a hit point whose label matches the recorded one.
 */
using Evrelix.Plotter.Extensions;
using Plotter.ViewModel;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.RenderableSeries;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SciChart.Core.Utility.Mouse;
using System.Text;
using System;
using System.Globalization;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using Plotter.Model;
using Evrelix.Plotter.Utility.PlotData;

namespace Plotter.ViewModel.PlotModifiers
{
    public class MarkersTooltipModifier : TooltipModifier
    {
        /// <summary>
        /// Result of the last master mouse-move check, read by IsHitPointValid.
        /// </summary>
        private bool shouldShowTooltip;
        /// <summary>
        /// Label of the marker that last passed the check; compared with the hit point's label.
        /// </summary>
        private string hoverName = string.Empty;

        /// <summary>
        /// Shows tooltips on hover and considers all series, which IsSeriesValid then narrows down.
        /// </summary>
        public MarkersTooltipModifier()
        {
            this.IsEnabled = true;
            this.ShowTooltipOn = ShowTooltipOptions.MouseOver;
            this.SourceMode = SourceMode.AllSeries;
            this.TooltipUsageMode = TooltipUsageMode.Tooltip;

        }

        /// <summary>
        /// Only scatter series, where the markers live, take part in tooltip hit-testing.
        /// </summary>
        protected override bool IsSeriesValid(IRenderableSeries series)
        {
            if (base.IsSeriesValid(series))
            {
                if (series is XyScatterRenderableSeries)
                    return true;
            }
            return false;
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            base.OnModifierMouseMove(e);
            // Only the surface that owns the mouse event updates the tooltip state.
            if (e.IsMaster)
            {
                Point point = ParentSurface.RootGrid.TranslatePoint(e.MousePoint, ParentSurface.ModifierSurface);
                //Guard against getting from 0,0 of the RootGrid rather than ModifierSurface
                point.Y = YAxis.GetCurrentCoordinateCalculator().GetCoordinate(0);
                IRenderableSeries eventSeries = ParentSurface.RenderableSeries.FirstOrDefault(x => x is XyScatterRenderableSeries);

                if (eventSeries == null)
                {
                    e.Handled = false;
                    return;
                }

                IEnumerable<Guid> seriesGuids = ((ParentSurface as SciChartSurface).DataContext as SingleSurfacePlotViewModel)
                .RenderableSeriesViewModels
                .OfType<TrignoChannelRenderableSeriesViewModel>().Select(s => s.ChannelGuid);
                
                HitTestInfo hitTestInfo = eventSeries.HitTest((point), seriesGuids);

                int index = hitTestInfo.DataSeriesIndex;

                var metaData = eventSeries.DataSeries.Metadata[index] as EventMarkerDataPointMetadata;
                IPlotterEventMarker pem = metaData?.PlotterEventMarker;
                // Missing metadata counts as hidden and not editable, so the tooltip stays off.
                bool isHidden = pem?.IsHidden ?? true;
                bool isEditable = pem?.Editable ?? false;
                bool channelIntersect = pem != null? pem.Channels.Intersect(seriesGuids).Any() : false;
                bool markerAnnotationType = eventSeries.MarkerAnnotationType(e);

                //if a sample isn't hit, this is "out of bounds" which should be fine, we want to hide the tool tip here.
                //also if it's just outside the bounds of the surface.
                if (hitTestInfo.IsHit
                    && !isHidden
                    && isEditable
                    && channelIntersect
                    && markerAnnotationType)
                {
                    this.shouldShowTooltip = true;
                    this.hoverName = pem.Label;
                    // The text is the label followed by newline-separated time and channel lines
                    // for the hit X value.
                    metaData.MarkerToolTip = pem.Label + GetChannelValues((double)hitTestInfo.XValue);
                }
                else
                {
                    this.shouldShowTooltip = false;
                }
            }
        }

        /// <summary>
        /// Builds one line per line series that has data and a channel GUID, reading the Y at the
        /// depot's sample index for xValue, with a time line written once before the first. Returns
        /// empty when no series qualifies; e.g. x 1.234 and Y 0.98765 give "1.23" and "0.988".
        /// </summary>
        private string GetChannelValues(double xValue)
        {
            if (this.ParentSurface == null || this.ParentSurface.RenderableSeries == null)
            {
                return string.Empty;
            }

            StringBuilder mouseValuesString = new StringBuilder();
            // Set once the time line has been written.
            bool first = false;

            // Invariant culture keeps a dot as the decimal separator regardless of locale.
            string formattedMouseXValue = Math.Round(xValue, 2).ToString("0.00", CultureInfo.InvariantCulture);
            foreach (var fastLineRenderableSeries in this.ParentSurface.RenderableSeries.OfType<FastLineRenderableSeries>())
            {
                var xyDataSeries = fastLineRenderableSeries.DataSeries as XyDataSeries<double, double>;
                var channelGuid = (fastLineRenderableSeries.DataContext as TrignoChannelRenderableSeriesViewModel)?.ChannelGuid;
                if (xyDataSeries != null
                    && xyDataSeries.XValues != null
                    && xyDataSeries.YValues != null
                    && xyDataSeries.XValues.Count != 0
                    && xyDataSeries.YValues.Count != 0
                    && channelGuid.HasValue)
                {
                    // The depot's index for this channel and time is used directly on this series'
                    // Y values; null means no matching sample.
                    int? indexAt = PlotDataDepot.Instance.GetIndexByTime(channelGuid.Value, xValue);

                    // The point didn't get added to the report list yet, add the point info to the string and remember that
                    // we've already reported on this line.
                    if (!first)
                    {
                        mouseValuesString.Append('\n').Append(Evrelix.Plotter.Properties.Resources.Time).Append(": ").Append(formattedMouseXValue).Append(" ").Append(Evrelix.Plotter.Properties.Resources.S);
                        first = true;
                    }

                    // There isn't a point with a matching time value.
                    string yValue = "-.---";
                    if (indexAt != null)
                    {
                        // Round the yValue at this point in time to three decimal places, so that we don't overflow, and 
                        // losing precision on the tooltip doesn't matter.
                        yValue = Math.Round(xyDataSeries.YValues[indexAt.Value], 3).ToString("0.000", CultureInfo.InvariantCulture);
                    }

                    // Append the value we got for this channel, at this time point, with the unit of measure.
                    string seriesName = fastLineRenderableSeries.DataSeries.SeriesName;
                    // The unit shown after the value is the series' Y-axis title.
                    string yAxisTitle = fastLineRenderableSeries.YAxis.AxisTitle;
                    mouseValuesString.Append('\n').Append(seriesName).Append(": ").Append(yValue).Append(' ').Append(yAxisTitle);
                }
            }
            return mouseValuesString.ToString();
        }

        protected override bool IsHitPointValid(HitTestInfo hitTestInfo)
        {
            // Both must hold: the last mouse move found a qualifying marker and the base's hit
            // point carries the same label; a non-marker hit yields null and fails the comparison.
            return this.shouldShowTooltip && this.hoverName.Equals((hitTestInfo.Metadata as EventMarkerDataPointMetadata)?.PlotterEventMarker.Label);
        }
    }

}
