/*
 * Chart point metadata that wraps one event marker. IsSelected reads and writes the marker's own
 * flag, and every PropertyChanged from the marker is raised again with this object as sender, so
 * bindings to the metadata see marker changes. The drag and selection handlers are public delegate
 * fields that other code assigns and invokes.
 */
using Evrelix.Plotter.Events;
using Plotter.Model;
using SciChart.Charting.Model.DataSeries;
using System;
using System.ComponentModel;

namespace Plotter.ViewModel.Markers
{
    public class EventMarkerDataPointMetadata : IPointMetadata, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public EventHandler<PlotterEventMarkerEventArgs> OnDragEvent;
        public EventHandler<EventArgs> OnDragEndEvent;
        public EventHandler<EventArgs> MarkerSelectionChanged;


        public bool IsSelected
        {
            get => PlotterEventMarker.IsSelected;
            set => PlotterEventMarker.IsSelected = value;
        }

        public string MarkerToolTip { get; set; }

        public IPlotterEventMarker PlotterEventMarker { get; set; }

        public EventMarkerDataPointMetadata(IPlotterEventMarker plotterEventMarker)
        {
            PlotterEventMarker = plotterEventMarker;
            plotterEventMarker.PropertyChanged += EventMarkerPropertyChanged;
        }

        private void EventMarkerPropertyChanged(object sender, PropertyChangedEventArgs e)
        { 
            PropertyChanged?.Invoke(this, e);
        }

    }
}
