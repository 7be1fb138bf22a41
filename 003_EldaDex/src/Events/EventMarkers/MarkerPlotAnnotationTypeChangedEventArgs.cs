/*
 * Carries one MarkerPlotAnnotationType value to event handlers; it is set in the constructor and
 * read-only afterwards.
 */
using EldaDex.Models.Enums;
using System;

namespace EldaDex.Events.EventMarkers
{
    public class MarkerPlotAnnotationTypeChangedEventArgs : EventArgs
    {
        public MarkerPlotAnnotationTypeChangedEventArgs(MarkerPlotAnnotationType markerPlotAnnotationType)
        {
            MarkerPlotAnnotationType = markerPlotAnnotationType;
        }

        public MarkerPlotAnnotationType MarkerPlotAnnotationType { get; }
    }
}
