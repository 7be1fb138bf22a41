/*
 * Lets the user select event markers on the surface's first XyScatterRenderableSeries with the
 * left mouse button and drag them horizontally. Mouse-down hit-tests that series against the
 * channel GUIDs shown on this surface, updates each marker's IsSelected flag and rebuilds
 * _pointsBeingEdited from those flags. Mouse-move shifts every listed point's X value, and its
 * marker TimeStamp, by the change in the mouse's X data value, clamped to the range 0 to XMax.
 * Mouse-up gives the series a cloned data series, raises OnDragEndEvent for the clicked marker and
 * clears the drag state, so a drag only runs after a mouse-down that hit a visible marker on a
 * shown channel.
 */
using Evrelix.Plotter.Extensions;
using Plotter.ViewModel;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Utility.Mouse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.RenderableSeries;
using MouseButtons = SciChart.Core.Utility.Mouse.MouseButtons;
using Plotter.Model;
using Evrelix.Plotter.Utility.PlotData;
using SciChart.Charting.Model.DataSeries;

namespace Plotter.ViewModel.PlotModifiers
{
    /// <summary>
    /// The selection built here outlives a single drag: mouse-up clears the drag fields but not
    /// _pointsBeingEdited, which only UnselectAll empties.
    /// </summary>
    public class LinePointEditModifier : SeriesSelectionModifier
    {
        /// <summary>
        /// Series captured on a successful mouse-down; mouse-move reads its X axis and data series,
        /// and mouse-up clones its data series and then nulls it.
        /// </summary>
        private IRenderableSeries _selectedSeries;
        /// <summary>
        /// Screen position of the last applied drag step; each mouse-move turns it into an X data
        /// value and subtracts that from the current one to get the offset.
        /// </summary>
        private Point _lastMousePoint;
        /// <summary>
        /// Marker clicked on the last mouse-down; mouse-move does nothing while this is null.
        /// </summary>
        private PointEditInfo? _pointBeingEdited;
        /// <summary>
        /// Markers moved together in one drag, kept at one entry per event id and brought in line
        /// with the metadata IsSelected flags on every mouse-down.
        /// </summary>
        private readonly List<PointEditInfo> _pointsBeingEdited = new List<PointEditInfo>();

        /// <summary>
        /// Set by OffsetPointAt when a point is clamped at 0 or XMax; further moves in that
        /// direction are ignored until the mouse moves back the other way.
        /// </summary>
        private DirectionLock _dragLock;
        
        /// <summary>
        /// Per-point drag record; IndexOfDataSeries indexes both the scatter series' X values and
        /// its metadata, and is what OffsetPointAt writes through.
        /// </summary>
        private struct PointEditInfo
        {
            public HitTestInfo HitTestInfo;
            public int IndexOfDataSeries;
            public IRenderableSeries DataSeries;
            public Point MousePoint;
            public EventMarkerDataPointMetadata Metadata;
        }

        /// <summary>
        /// Upper clamp for dragged X values, copied from PlotDataDepot and refreshed on mouse-move
        /// whenever the depot's value changes.
        /// </summary>
        private double XMax;

        public LinePointEditModifier()
        {
            PlotDataDepot depot = PlotDataDepot.Instance;
            XMax = depot.XMax;
        }

        /// <summary>
        /// Clears IsSelected on all scatter metadata, raises MarkerSelectionChanged once through
        /// the first entry's handler, empties the drag list and redraws the surface.
        /// </summary>
        private void UnselectAll()
        {
            IEnumerable<EventMarkerDataPointMetadata> pointMetadata =
            from pdmeta in ParentSurface.RenderableSeries.FirstOrDefault(x => x is XyScatterRenderableSeries).DataSeries.Metadata.Cast<EventMarkerDataPointMetadata>()
            select pdmeta;

            foreach (EventMarkerDataPointMetadata channelPoint in pointMetadata)
            {
                if (channelPoint.IsSelected) channelPoint.IsSelected = false;
            }
            pointMetadata.FirstOrDefault()?.MarkerSelectionChanged?.Invoke(this, new EventArgs());
            _pointsBeingEdited.Clear();
            // must invalidate the surface
            ParentSurface.InvalidateElement();
        }

        public override void OnModifierMouseDown(ModifierMouseArgs args)
        {
            // Only the left button selects; any other button leaves the event unhandled so other
            // modifiers can react to it.
            if (args.MouseButtons != MouseButtons.Left)
            {
                args.Handled = false;
                return;
            }

            Point point = ParentSurface.RootGrid.TranslatePoint(args.MousePoint, ParentSurface.ModifierSurface);
            // The hit test runs at the Y pixel of data value 0, so only the horizontal mouse
            // position decides which marker is hit.
            point.Y = YAxis.GetCurrentCoordinateCalculator().GetCoordinate(0);
            
            base.OnModifierMouseUp(args);
            
            IRenderableSeries eventSeries = ParentSurface.RenderableSeries.FirstOrDefault(x => x is XyScatterRenderableSeries);

            if (eventSeries == null)
            {
                args.Handled = false;
                return;
            }

            eventSeries.IsSelected = true;
            
            // Channel GUIDs of the line series on this surface; a marker counts only if one of its
            // channels is among them.
            IEnumerable<Guid> seriesGuids = ((args.Source as ModifierGroup).DataContext as SingleSurfacePlotViewModel)
                .RenderableSeriesViewModels
                .OfType<TrignoChannelRenderableSeriesViewModel>().Select(s => s.ChannelGuid);

            HitTestInfo hitTestInfo = eventSeries.HitTest((point), seriesGuids);

            // True when a group of markers is selected; a plain click on one of them then keeps
            // the group so it can be dragged as a whole.
            bool areMultipleSelected = _pointsBeingEdited.Count > 1 || eventSeries.DataSeries.Metadata.Count(p => p.IsSelected) > 1;

            bool areHititng = hitTestInfo.IsHit && areMultipleSelected ? true : false;

            // Without Ctrl, any click that doesn't hit a multi-selection starts a fresh selection.
            if (args.Modifier != MouseModifier.Ctrl
                && !areHititng
                )
            {
                UnselectAll();
            }

            if (hitTestInfo.IsHit)
            {
                int index = hitTestInfo.DataSeriesIndex;

                var metaData = eventSeries.DataSeries.Metadata[index] as EventMarkerDataPointMetadata;

                // Hidden markers can't be selected or dragged.
                if (metaData.PlotterEventMarker.IsHidden)
                {
                    if (args.Modifier != MouseModifier.Ctrl
                        && !areHititng
                        )
                    {
                        UnselectAll();
                    }
                    args.Handled = false; return;
                }
                // The marker must belong to a shown channel and MarkerAnnotationType must accept
                // the event, otherwise the click falls through unhandled.
                if (!(metaData.PlotterEventMarker.Channels.Intersect(seriesGuids).Any()
                    && eventSeries.MarkerAnnotationType(args)))
                {
                    if (args.Modifier != MouseModifier.Ctrl)
                    {
                        UnselectAll();
                    }
                    args.Handled = false; return;
                }
                _pointBeingEdited = new PointEditInfo { HitTestInfo = hitTestInfo, IndexOfDataSeries = index, DataSeries = eventSeries, Metadata = metaData };
                // A click on a marker already in the list toggles it off when Ctrl is held or when
                // no multi-selection was hit; clicking a group member without Ctrl keeps the group
                // intact.
                if (_pointsBeingEdited.Select(p => p.IndexOfDataSeries).Contains(_pointBeingEdited.Value.IndexOfDataSeries)
                    && (!areHititng ||
                        args.Modifier == MouseModifier.Ctrl))
                {
                    _pointsBeingEdited.Remove(_pointBeingEdited.Value);
                    metaData.IsSelected = false;
                }
                else
                {
                    // Only editable markers are added, and at most once per event id.
                    if (metaData.PlotterEventMarker.Editable)
                    {
                        if (!_pointsBeingEdited.Select(x => x.Metadata.PlotterEventMarker.EventId).Contains(metaData.PlotterEventMarker.EventId))
                        {
                            // The clicked metadata matches its own event id, so this clears the
                            // selection whenever a not-yet-selected marker is clicked without
                            // Ctrl.
                            if (args.Modifier != MouseModifier.Ctrl
                                && eventSeries.DataSeries.Metadata.Cast<EventMarkerDataPointMetadata>()
                                .Any(m => m.PlotterEventMarker.EventId == metaData.PlotterEventMarker.EventId && !metaData.IsSelected))
                            { UnselectAll(); }
                            _pointsBeingEdited.Add(_pointBeingEdited.Value);
                            metaData.IsSelected = true;
                        }
                    }
                }

                //Set all others selected
                metaData.MarkerSelectionChanged?.Invoke(this, new EventArgs());
                // Markers selected elsewhere join the drag: selected visible markers whose event
                // id isn't listed are added, and listed ones no longer selected are taken out.
                for(int i = 0; i < eventSeries.DataSeries.Metadata.Count; i++)
                {
                    var meta = eventSeries.DataSeries.Metadata[i] as EventMarkerDataPointMetadata;

                    if (meta.IsSelected && !meta.PlotterEventMarker.IsHidden
                        && !_pointsBeingEdited.Exists(p => p.Metadata.PlotterEventMarker.EventId == meta.PlotterEventMarker.EventId))
                    {
                        // These entries reuse the clicked point's HitTestInfo; dragging only reads
                        // their index and metadata.
                        _pointsBeingEdited.Add(new PointEditInfo { HitTestInfo = hitTestInfo, IndexOfDataSeries = i, DataSeries = eventSeries, Metadata = meta });
                        continue;
                    }

                    if (!meta.IsSelected && !meta.PlotterEventMarker.IsHidden)
                    {
                        PointEditInfo? asd = _pointsBeingEdited.SingleOrDefault(p => p.Metadata.PlotterEventMarker.EventId == meta.PlotterEventMarker.EventId);
                        if(asd.HasValue)
                            _pointsBeingEdited.Remove(asd.Value);
                    }
                }
                
            }              
            else
            {
                args.Handled = false;
                return;
            }

            // These fields anchor the drag that mouse-move performs.
            _selectedSeries = eventSeries;
            _lastMousePoint = args.MousePoint;
        }

        public override void OnModifierMouseMove(ModifierMouseArgs args)
        {
            base.OnModifierMouseMove(args);

            if (!_pointBeingEdited.HasValue)
            {
                args.Handled = false;
                return;
            }

            PlotDataDepot depot = PlotDataDepot.Instance;
            // A changed depot XMax means the clamp limit moved, so any lock set at the old limit
            // is dropped.
            if (XMax != depot.XMax)
            {
                _dragLock = DirectionLock.None;
                XMax = depot.XMax;
            }

            IDataSeries ds = _selectedSeries.DataSeries;

            Point inpPoint = ParentSurface.RootGrid.TranslatePoint(args.MousePoint, ParentSurface.ModifierSurface);


            double inpDataVal = _selectedSeries.XAxis.GetCurrentCoordinateCalculator().GetDataValue(inpPoint.X);

            // The raw mouse point is used here, as _lastMousePoint also stores raw points, so both
            // values are in the same coordinates.
            Point unClipped = args.MousePoint;

            var unClippedVal = _selectedSeries.XAxis.GetCurrentCoordinateCalculator().GetDataValue(unClipped.X);
            
            double oldDataVal = _selectedSeries.XAxis.GetCurrentCoordinateCalculator().GetDataValue(_lastMousePoint.X);

            // For example, last point at X data 2.0 and the mouse now at 2.5 gives an offset of
            // 0.5 applied to every listed point.
            double offset = unClippedVal - oldDataVal;
            if (offset == 0) 
            { 
                args.Handled = false;
                return;
            }

            // While locked, moves toward the clamped side return without updating _lastMousePoint,
            // so the next offset is measured from the last applied position.
            switch (_dragLock)
            {
                case DirectionLock.Left:
                    if (offset > 0)
                    {
                        _dragLock = DirectionLock.None;
                        goto default;
                    }
                    return;
                case DirectionLock.Right:
                    if (offset < 0)
                    {
                        _dragLock = DirectionLock.None;
                        goto default;
                    }
                    return;
                case DirectionLock.None:
                default:
                    // Points are moved in time order; any point clamped in this step sets
                    // _dragLock for the following moves.
                    foreach(PointEditInfo editedPoint in _pointsBeingEdited.OrderBy(p => p.Metadata.PlotterEventMarker.TimeStamp))
                        OffsetPointAt(ds, editedPoint.IndexOfDataSeries, offset, editedPoint.Metadata);
                    _lastMousePoint = unClipped;

                    // RangeMode.None redraws without rescaling the axes.
                    ds.InvalidateParentSurface(RangeMode.None);
                    break;
            }
        }

        private enum DirectionLock
        {
            None, Left, Right
        }

        /// <summary>
        /// Adds offset to one point's X, clamps to 0..XMax, stores the result as the marker's
        /// TimeStamp and raises OnDragEvent; e.g. X 9.8 plus 0.5 with XMax 10 gives 10 and a Right
        /// lock.
        /// </summary>
        public void OffsetPointAt(IDataSeries series, int index, double offset, EventMarkerDataPointMetadata metaData)
        {
            double d = (double)series.XValues[index];
            d += offset;

            if (d < 0 )
            {
                d = 0;
                _dragLock = DirectionLock.Left;
            }
            else if(d > XMax)
            {
                d = XMax;
                _dragLock = DirectionLock.Right;
            }

            series.XValues[index] = d;
            metaData.PlotterEventMarker.TimeStamp = d;
            metaData.OnDragEvent?.Invoke(this, new Evrelix.Plotter.Events.PlotterEventMarkerEventArgs(metaData.PlotterEventMarker));
        }

        public override void OnModifierMouseUp(ModifierMouseArgs args)
        {
            if (_selectedSeries != null)
            {
                // At the end of a drag the series receives a clone of its data series; the cast
                // requires an XyDataSeries of doubles.
                _selectedSeries.DataSeries = (IDataSeries)((XyDataSeries<double, double>)_selectedSeries.DataSeries).Clone();
            }

            if (_pointBeingEdited != null)
            {
                // Only the marker clicked on mouse-down raises the drag-end notification.
                _pointBeingEdited.Value.Metadata.OnDragEndEvent?.Invoke(this, new EventArgs());
            }

            _selectedSeries = null;
            _pointBeingEdited = null; 
            // DeselectAll belongs to the base modifier; the marker selection in _pointsBeingEdited
            // stays until the next plain click.
            DeselectAll();
        }
    }
}
