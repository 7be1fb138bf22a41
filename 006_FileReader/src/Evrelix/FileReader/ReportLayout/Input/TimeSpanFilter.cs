/*
 * A time filter bounded by start and end times. Equality compares both bounds with exact ==, so
 * bounds that differ only by rounding are unequal and a NaN bound never equals itself; hashing
 * uses the same two fields.
 */
using System;

namespace Evrelix.FileReader.ReportLayout.Input;

public class TimeSpanFilter : ITimeFilter
{
    public int Version { get; } = 1;

    public TimeSpanFilter(double startTime, double endTime)
    {
        StartTime = startTime;
        EndTime = endTime;
    }

    public TimeFilterType Discriminator { get; }
    public double StartTime { get; }
    public double EndTime { get; }

    #region Equality Comparisons

    public override bool Equals(object obj)
    {
        return obj is TimeSpanFilter o
            && StartTime == o.StartTime
            && EndTime == o.EndTime;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(StartTime, EndTime);
    }

    #endregion
}
