/*
 * Switches the cursor to a horizontal resize arrow while the mouse is over an event marker that
 * the edit modifier can drag, and back to the normal arrow elsewhere. The checks match the edit
 * and tooltip modifiers: a hit on the surface's first scatter series, a visible and editable
 * marker, one of its channels shown on this surface, and MarkerAnnotationType accepting the event.
 */
using Evrelix.Plotter.Extensions;
using Plotter.ViewModel;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.RenderableSeries;
using Plotter.Model;

namespace Plotter.ViewModel.PlotModifiers
{
    public class MouseOverLinePointModifier : SeriesSelectionModifier
    {
        public override void OnModifierMouseMove(SciChart.Core.Utility.Mouse.ModifierMouseArgs args)
        {
            base.OnModifierMouseMove(args);

            System.Windows.Point point = ParentSurface.RootGrid.TranslatePoint(args.MousePoint, ParentSurface.ModifierSurface);
            // Y is pinned to the pixel of data value 0 so only the horizontal position decides the
            // hit.
            point.Y = YAxis.GetCurrentCoordinateCalculator().GetCoordinate(0);

            IRenderableSeries eventSeries = ParentSurface.RenderableSeries.FirstOrDefault(x => x is XyScatterRenderableSeries);

            if (eventSeries == null)
            {
                args.Handled = false;
                return;
            }

            // Channel GUIDs of the line series on this surface, against which marker channels are
            // matched.
            IEnumerable<Guid> seriesGuids = ((ParentSurface as SciChartSurface).DataContext as SingleSurfacePlotViewModel)
                .RenderableSeriesViewModels
                .OfType<TrignoChannelRenderableSeriesViewModel>().Select(s => s.ChannelGuid);

            HitTestInfo hitTestInfo = eventSeries.HitTest((point), seriesGuids);

            int index = hitTestInfo.DataSeriesIndex;

            var metaData = eventSeries.DataSeries.Metadata[index] as EventMarkerDataPointMetadata;
            IPlotterEventMarker pem = metaData?.PlotterEventMarker;
            // Missing metadata counts as hidden and not editable, which gives the arrow cursor.
            bool isHidden = pem?.IsHidden ?? true;
            bool isEditable = pem?.Editable ?? false;
            bool channelIntersect = pem != null? pem.Channels.Intersect(seriesGuids).Any() : false;
            bool markerAnnotationType = eventSeries.MarkerAnnotationType(args);

            //if a sample isn't hit, this is "out of bounds", so the cursor goes back to the arrow.
            //also if it's just outside the bounds of the surface.
            if (hitTestInfo.IsHit
                && !isHidden
                && isEditable
                && channelIntersect
                && markerAnnotationType)
            {
                ParentSurface.SetMouseCursor(Cursors.SizeWE);
            }
            else
            {
                ParentSurface.SetMouseCursor(Cursors.Arrow);
            }
        }

        /// <summary>
        /// Mouse-up only clears the base selection and does not call the base handler.
        /// </summary>
        public override void OnModifierMouseUp(SciChart.Core.Utility.Mouse.ModifierMouseArgs args)
        {
            DeselectAll();
        }
    }
}
