/*
 * A Delay value, plus an IProgress<int> for reporting progress through it.
 */
using System;

namespace EldaDex.API.StreamContext.TrialConfiguration;

public interface IDelayedTrialConfiguration
{
    int Delay { get; }
    IProgress<int> DelayProgressUpdater { get; }
}
