/*
 * Trial configuration for a simulated stream that holds only a list of transform sets, which
 * starts out empty.
 */
using System.Collections.Generic;
using SolmeLix.Transforms;
using EldaDex.API.StreamContext.SimulatedStream;
using EldaDex.API.StreamContext.TrialConfiguration;

namespace Plot_and_Store.Model.Streaming;

internal class SimulatedStreamTrialConfigModel : ISimulatedStreamTrialConfiguration, ITransformedTrialConfiguration
{
    public List<TransformSet> TransformConfiguration { get; } = new();
}
