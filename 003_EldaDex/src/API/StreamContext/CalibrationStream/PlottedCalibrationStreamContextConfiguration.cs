/*
 * Factory holding the grid to plot into; each GetContext call creates a new
 * PlottedCalibrationStreamContext that shares this one grid and receives the module collection,
 * whose Plotter it uses.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using EldaDex.Utility;

namespace EldaDex.API.StreamContext.CalibrationStream;

/// <summary>
/// Builds a calibration stream context that also plots the streamed channels in the given grid.
/// </summary>
public class PlottedCalibrationStreamContextConfiguration : IStreamContextConfiguration<ICalibrationStreamTrialConfiguration>
{
    /// <summary>
    /// Kept for the lifetime of the configuration and passed to every context it creates.
    /// </summary>
    private readonly Grid _plotContainer;

    public PlottedCalibrationStreamContextConfiguration(Grid plotContainer)
    {
        _plotContainer = plotContainer;
    }

    /// <summary>
    /// The api bridge argument is not used; the module collection is passed on because the plotted
    /// context needs its Plotter.
    /// </summary>
    Task<IInternalStreamContext> IStreamContextConfiguration<ICalibrationStreamTrialConfiguration>.GetContext(ICalibrationStreamTrialConfiguration trialConfig,
        Pipeline pipeline,
        ApiPipelineBridge apiBridge,
        ModuleCollection moduleCollection,
        EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler)
    {
        return Task.FromResult<IInternalStreamContext>(new PlottedCalibrationStreamContext(pipeline, trialConfig, dataReadyEventHandler, moduleCollection, _plotContainer));
    }
}
