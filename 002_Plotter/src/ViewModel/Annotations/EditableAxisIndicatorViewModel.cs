using System;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;

namespace Plotter.ViewModel.Annotations
{
    public class EditableAxisIndicatorViewModel : AxisMarkerAnnotationViewModel
    {

        // Event that signals when the textbox has lost focus & y value has changed
        public EventHandler<EventArgs> TextBoxLostFocusEvent;

        public EditableAxisIndicatorViewModel() : base()
        {
            // With RelativeX coordinates an X1 of 2 is twice the plot width, so the marker sits
            // beyond the right edge, over the axis area.
            this.X1 = 2;
            this.IsEditable = true;
            this.StyleKey = "EditableAxisStyle";
            this.CoordinateMode = AnnotationCoordinateMode.RelativeX;
        }

    }
}
