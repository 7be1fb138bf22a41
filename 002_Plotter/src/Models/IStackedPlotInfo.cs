using System;
using System.Collections.Generic;

namespace Plotter.Models;

/// <summary>
/// This used to be used for collection to interact with plotter via Bindings and other horrible
/// designs. Introducing IoC will introduce a lot of reliability and flexibilty in plotter, and
/// is needed as a whole for plotter to thrive as a independent library.
/// </summary>
public interface IStackedPlotInfo
{
    /// <summary>
    /// Guids of the inner plots, matched to the PlotId values in IPlotConfiguration.Plots.
    /// </summary>
    IEnumerable<Guid> InnerPlotGuids { get; } // Stacked Plots will have 1 or more plots inside of it
}
