/*
 * Extends the calibration stream so that, once the base class has configured its consuming
 * modules, the components it returns are handed to the plotter together with the container grid
 * and laid out in the default configuration. The same component list then goes back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using EldaDex.Models;
using EldaDex.Utility;

namespace EldaDex.API.StreamContext.CalibrationStream;

/// <summary>
/// Calibration stream whose configured components are also plotted, in their default layout, in
/// the given grid.
/// </summary>
internal class PlottedCalibrationStreamContext : CalibrationStreamContext
{
    private readonly ModuleCollection _moduleCollection;
    private readonly Grid _plotContainer;

    public PlottedCalibrationStreamContext(Pipeline pipeline,
        ICalibrationStreamTrialConfiguration trialConfig,
        EventHandler<ComponentDataReadyEventArgs> raiseBridgeDataReadyEvent,
        ModuleCollection moduleCollection,
        Grid plotContainer)
        : base(pipeline, trialConfig, raiseBridgeDataReadyEvent)
    {
        _moduleCollection = moduleCollection;
        _plotContainer = plotContainer;
    }

    public override async Task<IEnumerable<MasterBridgeComponent>> ConfigureConsumingModules()
    {
        // ToList runs the base result once, so the plotter and the caller get the same component
        // instances instead of each enumerating a lazy sequence.
        var configuredComponents = (await base.ConfigureConsumingModules()).ToList();

        // The plotter gets the components and grid before DefaultPlotConfiguration is called, the
        // same order the simulated stream context uses.
        _moduleCollection.Plotter.ConfigurePlotter(configuredComponents, _plotContainer);
        _moduleCollection.Plotter.DefaultPlotConfiguration();

        return configuredComponents;
    }
}
