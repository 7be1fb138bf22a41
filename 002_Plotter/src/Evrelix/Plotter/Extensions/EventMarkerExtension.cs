/*
 * Lets an event marker read one channel's value at the marker's own timestamp, looked up in the
 * shared PlotDataDepot singleton.
 */
using Plotter.Model;
using System;
using Evrelix.Plotter.Utility.PlotData;
using System.Windows;

namespace Evrelix.Plotter.Extensions
{
    static class EventMarkerExtension
    {
        public static double? GetValueByChannel(this IPlotterEventMarker marker, Guid chanId)
        {
            
            return PlotDataDepot.Instance.GetValueByTime(chanId, marker.TimeStamp);
        }
    }
}
