using System;
using System.Threading.Tasks;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using EldaDex.API.Utility;
using EldaDex.Models;
using EldaDex.Utility;

namespace EldaDex.API.StreamContext.SimulatedStream;

/// <summary>
/// Builds a SimulatedStreamContext that streams simulated sensors shaped like the given trial's,
/// with a stream clock of its own, as a data stream has.
/// </summary>
public class SimulatedStreamContextConfiguration : IStreamContextConfiguration<ISimulatedStreamTrialConfiguration>
{
    private readonly MasterBridgeTrial _trial;

    public SimulatedStreamContextConfiguration(MasterBridgeTrial trial)
    {
        _trial = trial;
    }

    Task<IInternalStreamContext> IStreamContextConfiguration<ISimulatedStreamTrialConfiguration>.GetContext(ISimulatedStreamTrialConfiguration trialConfig,
        Pipeline pipeline,
        ApiPipelineBridge apiBridge,
        ModuleCollection moduleCollection,
        EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler)
    {
        return Task.FromResult<IInternalStreamContext>(new SimulatedStreamContext(pipeline, moduleCollection, _trial, trialConfig, dataReadyEventHandler,
            new StreamClock(pipeline, apiBridge)));
    }
}
