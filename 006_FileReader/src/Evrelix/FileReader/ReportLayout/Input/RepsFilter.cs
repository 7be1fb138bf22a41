/*
 * A time filter over a range of repetitions, marked with the RepsFilter discriminator. Equality
 * and hashing look only at StartRep and EndRep, so Version and Discriminator never affect
 * comparison.
 */
using System;

namespace Evrelix.FileReader.ReportLayout.Input;

public class RepsFilter : ITimeFilter
{
    public int Version { get; } = 1;

    public TimeFilterType Discriminator { get; } = TimeFilterType.RepsFilter;

    public RepsFilter(int startRep, int endRep)
    {
        StartRep = startRep;
        EndRep = endRep;
    }

    public int StartRep { get; }
    public int EndRep { get; }

    #region Equality Comparisons

    public override bool Equals(object obj)
    {
        return obj is RepsFilter o
            && StartRep == o.StartRep
            && EndRep == o.EndRep;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(StartRep, EndRep);
    }

    #endregion
}
