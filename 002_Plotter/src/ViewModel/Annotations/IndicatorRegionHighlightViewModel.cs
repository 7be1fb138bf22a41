using System;
using System.Collections.Generic;
using SciChart.Charting;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Events;
using Evrelix.Plotter.Events;
using System.Windows.Media;
using Plotter.Model;
using Plotter.Models;
using Evrelix.Plotter.Utility.PlotData;
using System.Windows.Input;
using IxdaVik.Commands;
using SciChart.Charting.Model.ChartSeries;
using System.ComponentModel;
using System.Windows;

namespace Plotter.ViewModel.Annotations
{
    /// <summary>
    /// A ViewModel for IndicatorRegionHighlightView.
    /// This view will render a translucent rectangle that extends the y-axis of the chart, and can be dragged left and right along the x-axis.
    /// </summary>
    public class IndicatorRegionHighlightViewModel : BoxAnnotationViewModel
    {
        #region Events

        // Event that is raised when a box annotations is dragged.  This event will contain the modified event markers
        public EventHandler<PlotterEventMarkerEventArgs> UpdateEventMarkerTimeStampEvent;

        // Event that is raised when a drag is finished.  The ViewModel class will listen for this event, and will raise its own DragEndEvent if the number of event marker boxes is exactly two.
        public EventHandler<EventArgs> DragEndEvent;

        // Event that is raised when the x values change while a threshold region is dragged
        public EventHandler<EventArgs> XValuesChangedEvent;

        // Event that is raised when the "Add To Metrics Table" command is executed by the view
        public EventHandler<EventArgs> AddToMetricsTableEvent;

        // Event that is raised when the "Export Between Markers" command is executed by the view
        public EventHandler<PlotterEventMarkerEventArgs> ExportBetweenMarkersEvent;

        #endregion

        #region Private Fields

        private readonly PlotterEventMarker _eventMarker1;
        private readonly PlotterEventMarker _eventMarker2;

        private readonly DelegateCommand _addToMetricsTableCommand;
        private readonly DelegateCommand _exportBetweenMarkersCommand;

        #endregion

        #region Public Commands

        public ICommand AddToMetricsTableCommand
        {
            get { return _addToMetricsTableCommand; }
        }

        public ICommand ExportBetweenMarkersCommand
        {
            get { return _exportBetweenMarkersCommand; }
        }

        #endregion

        #region Public Properties

        public bool IsEventMarkerHighlight {  get; }

        #endregion

        #region Constructors
        // XMax taken from PlotDataDepot to create proper sized box when it snaps back into place.
        private readonly double XMax = PlotDataDepot.Instance.XMax;
        /// <summary>
        /// X1 and X2 follow the two markers' timestamps, so marker 1 is expected to be the left
        /// edge.
        /// </summary>
        public IndicatorRegionHighlightViewModel(PlotterEventMarker eventMarker1, PlotterEventMarker eventMarker2)
        {
            _eventMarker1 = eventMarker1;
            _eventMarker2 = eventMarker2;

            Y1 = 0;
            Y2 = 1;
            X1 = _eventMarker1.TimeStamp; // x-axis values must remain synced to their corresponding PlotterEventMarker ViewModel.
            X2 = _eventMarker2.TimeStamp;

            // The box can be dragged only while both markers can be edited; this is rechecked
            // whenever either marker's Editable changes.
            if (!_eventMarker1.Editable || !_eventMarker2.Editable)
            {
                IsEditable = false;
            } else
            {
                IsEditable = true;
            }

            DragDirections = XyDirection.XDirection; // must prevent user from dragging up or down the y-axis because this moves the boxes outside of the plot canvas.

            

            // RelativeY together with Y1 = 0 and Y2 = 1 makes the box span the full plot height at
            // any zoom.
            CoordinateMode = AnnotationCoordinateMode.RelativeY;
            Background = new SolidColorBrush(Color.FromArgb(75, 75, 75, 75));
            StyleKey = "BoxAnnotationStyle";
            IsEventMarkerHighlight = true;

            // subscribe to change event markers if needed
            PropertyChangedEventManager.AddHandler(_eventMarker1, OnEventMarkerPropertyChanged, String.Empty);
            PropertyChangedEventManager.AddHandler(_eventMarker2, OnEventMarkerPropertyChanged, String.Empty);


            // Create ICommands
            _addToMetricsTableCommand = new DelegateCommand(this.OnAddToMetricsTable);
            _exportBetweenMarkersCommand = new DelegateCommand(this.OnExportBetweenMarkers);

            // subscribe to manipulation events
            this.DragDelta += OnDragMarker;
            this.DragEnded += OnDragEnd;
        }
        /// <summary>
        /// Region without markers, used for threshold highlights. It exposes no commands and sends
        /// its updates through XValuesChangedEvent.
        /// </summary>
        public IndicatorRegionHighlightViewModel(double x1, double x2)
        {

            Y1 = 0;
            Y2 = 1;
            X1 = x1;
            X2 = x2;

            IsEditable = true;
            DragDirections = XyDirection.XDirection; // must prevent user from dragging up or down the y-axis because this moves the boxes outside of the plot canvas.


            // modifies behavior of the x/y axes
            CoordinateMode = AnnotationCoordinateMode.RelativeY;
            Background = new SolidColorBrush(Color.FromArgb(75, 75, 75, 75));
            StyleKey = "BoxAnnotationStyle";
            IsEventMarkerHighlight = false;

            this.DragDelta += OnDragThreshold;


        }
        #endregion

        #region Private Methods


        /// <summary>
        /// Handler for the DragDelta event that prevents the marker from getting dragged out of bounds.
        /// </summary>
        private void OnDragMarker(object sender, AnnotationDragDeltaEventArgs e)
        {
            // Clamps to the range from 0 to XMax while keeping the width. Example: X1 = -2, X2 = 3
            // becomes 0 and 5. A box wider than XMax cannot fit inside both limits.
            double diff = (double)X2 - (double)X1;
            if ((double)X1 < 0)
            {
                X1 = 0d;
                X2 = diff;
            }
            else if ((double)X2 > XMax)
            {
                X2 = XMax;
                X1 = XMax - diff;
            }

            // Writing the timestamps fires the marker property-changed handler, which sets X1 and
            // X2 back to the same values.
            _eventMarker1.TimeStamp = (double)X1;
            _eventMarker2.TimeStamp = (double)X2;

            UpdateEventMarkerTimeStampEvent?.Invoke(this, new PlotterEventMarkerEventArgs(new List<IPlotterEventMarker>() { _eventMarker1, _eventMarker2 }));
        }

        /// <summary>
        /// Handler for the DragEnded event that signals the ViewModel to make AddToMetricsTable command's CanExecute return true.
        /// </summary>
        private void OnDragEnd(object sender, EventArgs e)
        {
            DragEndEvent?.Invoke(this, e);
        }

        private void OnDragThreshold(object sender, AnnotationDragDeltaEventArgs e)
        {
            // Uses the same clamping as OnDragMarker, but with no markers to update.
            double diff = (double)X2 - (double)X1;
            if ((double)X1 < 0)
            {
                X1 = 0d;
                X2 = diff;
            }
            else if ((double)X2 > XMax)
            {
                X2 = XMax;
                X1 = XMax - diff;
            }

            XValuesChangedEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Handler for the AddToMetricsTableCommand's Execute method
        /// </summary>
        /// <param name="commandParameter"></param>
        private void OnAddToMetricsTable(object commandParameter)
        {
            AddToMetricsTableEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Handler for the ExportBetweenMarkersCommand's Execute method
        /// </summary>
        /// <param name="commandParameter"></param>
        private void OnExportBetweenMarkers(object commandParameter)
        {
        ExportBetweenMarkersEvent?.Invoke(this, new PlotterEventMarkerEventArgs(new List<IPlotterEventMarker>() { _eventMarker1, _eventMarker2 }));
        }

        /// <summary>
        /// Listener for _eventMarker's PropertyChangedEvent
        /// </summary>
        /// <param name="sender">PlotterEventMarker</param>
        /// <param name="e"></param>
        private void OnEventMarkerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var eventMarker = sender as PlotterEventMarker;

            switch (e.PropertyName)
            {
                case nameof(PlotterEventMarker.TimeStamp):
                    // The marker is matched by EventId. Any marker that is not marker 1 moves the
                    // right edge.
                    if (eventMarker.EventId == _eventMarker1.EventId)
                    {
                        X1 = eventMarker.TimeStamp;
                    } else
                    {
                        X2 = eventMarker.TimeStamp;
                    }
                    break;
                case nameof(PlotterEventMarker.Editable):
                    if (!_eventMarker1.Editable || !_eventMarker2.Editable)
                    {
                        IsEditable = false;
                    } else
                    {
                        IsEditable = true;
                    }
                    break;
            }
        }

        #endregion
    }
}
