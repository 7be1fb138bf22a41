using Plotter.Model;

using Evrelix.Plotter.Events;

using System;
using System.Windows;
using System.Windows.Controls;

using Plotter.ViewModel.Markers;
using SciChart.Core.Extensions;

namespace Plotter.View.Markers.EditMarker
{
    /// <summary>
    /// Interaction logic for EditMarkerView.xaml
    /// </summary>
    public partial class EditMarkerView : UserControl
    {
        /// <summary>
        /// The command context.  This should be the plot marker manager
        /// </summary>
        public static readonly DependencyProperty PlotMarkerManagerProperty =
            DependencyProperty.Register(nameof(PlotMarkerManager), typeof(object), typeof(EditMarkerView));

        /// <summary>
        /// Creates an instance of <see cref="EditMarkerView"/>
        /// </summary>
        public EditMarkerView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// The command context.  This should be the plot marker manager
        /// </summary>
        public object PlotMarkerManager
        {
            get => GetValue(PlotMarkerManagerProperty);
            set => SetValue(PlotMarkerManagerProperty, value);
        }

        // in order to trigger a redraw on the annotation text we must invoke the RefreshPlotMarkers method on the PMM
        private void NameEditLostFocus(object sender, RoutedEventArgs e)
        {
            // Nothing is refreshed unless PlotMarkerManager holds a PlotMarkerManager.
            if (PlotMarkerManager is PlotMarkerManager manager)
            {
                manager.RefreshPlotMarkers(this, new EventArgs());

            }
        }

        private void TimeStampEditLostFocus(object sender, RoutedEventArgs e)
        {
            if(PlotMarkerManager is PlotMarkerManager manager)
            {
                var editTimeMarker = sender as TextBox;
                if(editTimeMarker is not null)
                {
                    // The Tag is bound to the marker itself, so the edited box carries the marker
                    // it belongs to.
                    var timeMarker = editTimeMarker.Tag as IPlotterEventMarker;
                    if(timeMarker is not null)
                    {
                        var time = editTimeMarker.Text.ToDouble(); //  time marker's maximum value affects plot drawing, act accordingly
                        // Timestamps are capped at PostPlotsCollectionTime. With a cap of 120,
                        // entering 150 stores 120, while entering 80 stores 80. There is no lower
                        // bound here.
                        timeMarker.TimeStamp = Math.Min(time, manager.PostPlotsCollectionTime);
                        // Indicator values are recalculated from the new timestamp before the
                        // update event is raised, so listeners see positions that are already
                        // current.
                        manager.SetEventIndicatorsPlotValues();

                        manager.UpdatePlotMarkerTimeStampEvent(this, new PlotterEventMarkerEventArgs(timeMarker));
                    }
                }
            }
        }
    }
}
