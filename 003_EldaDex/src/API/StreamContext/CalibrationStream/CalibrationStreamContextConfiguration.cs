/*
 * Factory for the plain calibration stream: GetContext wraps a new CalibrationStreamContext in an
 * already completed task, passing on only the pipeline, trial configuration and data-ready
 * handler.
 */
using System;
using System.Threading.Tasks;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using EldaDex.Utility;

namespace EldaDex.API.StreamContext.CalibrationStream;

/// <summary>
/// Builds a CalibrationStreamContext, which streams the chosen channels without plotting or files.
/// </summary>
public class CalibrationStreamContextConfiguration : IStreamContextConfiguration<ICalibrationStreamTrialConfiguration>
{
    /// <summary>
    /// Explicit implementation, so GetContext is reachable only through the interface; the api
    /// bridge and module collection arguments are not used here.
    /// </summary>
    Task<IInternalStreamContext> IStreamContextConfiguration<ICalibrationStreamTrialConfiguration>.GetContext(ICalibrationStreamTrialConfiguration trialConfig,
        Pipeline pipeline,
        ApiPipelineBridge apiBridge,
        ModuleCollection moduleCollection,
        EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler)
    {
        return Task.FromResult<IInternalStreamContext>(new CalibrationStreamContext(pipeline, trialConfig, dataReadyEventHandler));
    }
}
