/*
 * Holds a computed series and its unit; every new instance gets its own Guid unless one is set.
 */
using System;
using System.Collections.Generic;
using SolmeLix.Utils;

namespace Plot_and_Store.Model.Analytics;

public record CalculatedChannel(List<double> Values, Units Unit)
{
    public Guid Id { get; init; } = Guid.NewGuid();
}
