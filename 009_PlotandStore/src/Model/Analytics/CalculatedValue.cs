/*
 * Holds one computed value, its unit and N, with a per-instance Guid.
 */
using System;
using SolmeLix.Utils;

namespace Plot_and_Store.Model.Analytics;

public record CalculatedValue(double Value, Units Unit, int N)
{
    public Guid Id { get; init; } = Guid.NewGuid();
}
