/*
 * Identifies one input channel of a report. Its display name falls back to the linked sensor's
 * name, and equality depends only on its Id.
 */
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Analytics;
using Signals;
using static Signals.Features.CyclicDomain;
using System;
using System.Collections.Concurrent;

namespace Plot_and_Store.Model.Analytics
{
    public class ReportInputChannelModel
    {
        /// <summary>
        /// NameOverride wins even when it is empty, because only null falls through to the sensor
        /// name.
        /// </summary>
        public string? Name => NameOverride ?? LinkedChannel?.SensorName;
        public string? NameOverride { get; set; } = null;
        public AnalyticsChannelProperties? LinkedChannel { get; set; } = null;
        public Guid Id { get; init; } = Guid.NewGuid();

        public override bool Equals(object? obj)
        {
            if (obj == null || !(obj is ReportInputChannelModel)) return false;
            return ((ReportInputChannelModel)obj)?.Id == Id;
        }

        public override int GetHashCode() => Id.GetHashCode();
    }
}
