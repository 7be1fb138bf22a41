/*
 * Immutable settings for generating threshold-based event markers on a channel. The interface
 * lists every value and the class only stores them. The settings cover the channel, a name and the
 * two marker names, the threshold with its debounce time, direction and offset, whether pairs are
 * generated, an event count, an optional start and end time range, and the global flag with its
 * channel list.
 */
using Plotter.Enums;
using System;
using System.Collections.Generic;

namespace Plotter.Models
{
    public interface IPlotterThresholdParameters
    {
        public Guid ChannelGuid { get; }
        public string Name { get; }
        public string Marker1Name { get; }
        public string Marker2Name { get; }
        public double Threshold { get; }
        public double DebounceTime { get; }
        public ThresholdDirection ThresholdDirection { get; }
        public double Offset { get; }
        public bool GeneratePairs { get; }
        public int EventCount { get; }
        public bool RangeSelection { get; }
        public double StartTime { get; }
        public double EndTime { get; }
        public bool IsGlobal { get; }
        public IEnumerable<Guid> Channels { get; }
    }
    public class PlotterThresholdParameters : IPlotterThresholdParameters
    {
        public PlotterThresholdParameters(
            Guid channelGuid,
            string name,
            string marker1name,
            string marker2name,
            double threshold,
            double debounceTime,
            ThresholdDirection thresholdDirection,
            double offset,
            bool generatePairs,
            int eventCount,
            bool rangeSelection,
            double startTime,
            double endTime,
            bool isGlobal,
            IEnumerable<Guid> channels) 
        {
            // The constructor does no validation. A start time after the end time, a negative
            // debounce time or a zero event count is stored exactly as given.
            ChannelGuid = channelGuid;

            Name = name;
            Marker1Name = marker1name;
            Marker2Name = marker2name;

            Threshold = threshold;
            DebounceTime = debounceTime;
            ThresholdDirection = thresholdDirection;
            Offset = offset;
            GeneratePairs = generatePairs;
            EventCount = eventCount;

            RangeSelection = rangeSelection;
            StartTime = startTime;
            EndTime = endTime;

            IsGlobal = isGlobal;

            // Stored as passed: a null stays null and is not replaced by an empty list, and a
            // non-null sequence is not copied.
            Channels = channels;
        }
        public Guid ChannelGuid { get; }
        public string Name { get; }
        public string Marker1Name { get; }
        public string Marker2Name { get; }

        public double Threshold { get; }
        public double DebounceTime { get; }
        public ThresholdDirection ThresholdDirection { get; }
        public double Offset { get; }
        public bool GeneratePairs { get; }
        public int EventCount { get; }

        public bool RangeSelection { get; }
        public double StartTime { get; }
        public double EndTime { get; }

        public bool IsGlobal { get; }

        public IEnumerable<Guid> Channels { get; }
    }
}
