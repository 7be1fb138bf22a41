/*
 * Read-only settings for threshold detection on one channel: the level, direction, debounce time
 * and offset, two marker names, pairing and event count, plus an optional start-to-end range and
 * either global or per-channel scope.
 */
using Plotter.Enums;
using System;
using System.Collections.Generic;

namespace Plotter.Models
{
    public interface IPlotterThresholdParameters
    {
        Guid ChannelGuid { get; }
        string Name { get; }
        string Marker1Name { get; }
        string Marker2Name { get; }
        double Threshold { get; }
        double DebounceTime { get; }
        ThresholdDirection ThresholdDirection { get; }
        double Offset { get; }
        bool GeneratePairs { get; }
        int EventCount { get; }

        bool RangeSelection { get; }
        double StartTime { get; }
        double EndTime { get; }

        bool IsGlobal { get; }
        IEnumerable<Guid> Channels { get; }

    }
}
