/*
 * Builds an IInternalStreamContext for a non-null trial configuration from a pipeline, an API
 * bridge, a module collection and a data-ready handler; GetContext is internal to this assembly.
 */
using System.Threading.Tasks;

using SolmeLix.Events;
using SolmeLix.Pipelines;

using EldaDex.Utility;

namespace EldaDex.API.StreamContext;

public interface IStreamContextConfiguration<TTrialConfig>
    where TTrialConfig : notnull
{
    internal Task<IInternalStreamContext> GetContext(TTrialConfig trialConfig, Pipeline pipeline, ApiPipelineBridge apiBridge, ModuleCollection moduleCollection, EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler);
}
