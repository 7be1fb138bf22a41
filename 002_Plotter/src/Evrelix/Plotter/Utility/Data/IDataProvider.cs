/*
 * Declares a paged frame source and a visible-range callback. Each returned frame maps a Guid to
 * its list of (time, value) samples.
 */
using System;
using System.Collections.Generic;

namespace Evrelix.Plotter.Utility.Data
{
    public interface IDataProvider
    {
        int TotalNumConcatenatedFrames { get; }
        int FrameConcatenationLength { get; }
        IReadOnlyList<Dictionary<Guid, List<(double time, double val)>>> GetFrames(
            int frameIndex,
            int numFrames);
    }

    internal interface IHandleVisibleRangeChanges
    {
        void HandleVisibleRangeChanged(double start, double end);
    }
}
