using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolmeLix.Bridge;
using SolmeLix.Channels;
using SolmeLix.Components.Simulated;
using SolmeLix.EvrelixDevices;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using EldaDex.API.Extensions;
using EldaDex.Events.DataReady;
using EldaDex.Models;
using EldaDex.Utility;
using EldaDex.Utility.Extensions;

namespace EldaDex.API.StreamContext.SimulatedStream;

/// <summary>
/// Stream context for a simulated stream: the pipeline's simulated data source streams one
/// simulated sensor per component of the stored trial, with the same channels, and the stream is
/// plotted but written to no file.
/// </summary>
internal class SimulatedStreamContext : IInternalStreamContext
{
    private readonly Pipeline _pipeline;
    private readonly ModuleCollection _moduleCollection;
    private readonly MasterBridgeTrial _trial;
    private readonly ISimulatedStreamTrialConfiguration _trialConfig;
    private readonly EventHandler<ComponentDataReadyEventArgs> _raiseBridgeDataReadyEvent;
    private readonly ApiDataReadySubscriptionManager _apiDataReadySubManager;

    public event EventHandler<CollectionCompleteEvent> CollectionComplete;

    public SimulatedStreamContext(Pipeline pipeline,
        ModuleCollection moduleCollection,
        MasterBridgeTrial trial,
        ISimulatedStreamTrialConfiguration trialConfig,
        EventHandler<ComponentDataReadyEventArgs> raiseBridgeDataReadyEvent)
    {
        _pipeline = pipeline;
        _moduleCollection = moduleCollection;
        _trial = trial;
        _trialConfig = trialConfig;
        _raiseBridgeDataReadyEvent = raiseBridgeDataReadyEvent;
        _apiDataReadySubManager = new ApiDataReadySubscriptionManager(pipeline, OnCollectionComplete);
    }

    public async Task ConfigureStreamAsync()
    {
        await _pipeline.DeselectAllComponentsAsync();
        _pipeline.SetActiveDataSources(SourceType.DummyDataSource);

        foreach (var component in _trial.Components)
        {
            var sensor = new SensorSim
            {
                Id = component.Guid,
                FriendlyName = component.Name,
                IsSelected = true,
            };
            sensor.TrignoChannels.AddRange(component.Channels.Select(channel => (Channel)channel.GetSimulatedChannel(component.SensorId)));
            _pipeline.TrignoSimulatedManager.Components.Add(sensor);
            await _pipeline.TrignoSimulatedManager.SelectComponentAsync(sensor);
        }

        var outConfig = _pipeline.ConfigureTransforms(_trialConfig.TransformConfiguration ?? new List<TransformSet>());
        _pipeline.ApplyOutputConfigurations(outConfig);
    }

    public Task<IEnumerable<MasterBridgeComponent>> ConfigureConsumingModules()
    {
        var plotContainer = EvrelixParameters.Instance.PlotterUserControlContainer;
        _moduleCollection.Plotter.ConfigurePlotter(_trial.Components, plotContainer);
        plotContainer.Dispatcher.Invoke(() =>
        {
            if (plotContainer.Children.Count == 0)
            {
                _moduleCollection.Plotter.DefaultPlotConfiguration(10);
            }
        });

        return Task.FromResult<IEnumerable<MasterBridgeComponent>>(_trial.Components);
    }

    /// <summary>
    /// The simulated source has no trigger settings, so nothing needs disarming.
    /// </summary>
    public Task DisarmIfConfiguringIsNeeded() => Task.CompletedTask;

    public async Task StartAsync()
    {
        _apiDataReadySubManager.SetConsumer(_raiseBridgeDataReadyEvent);
        await Task.Run(_pipeline.Start);
    }

    public async Task StopAsync()
    {
        await _pipeline.Stop();
    }

    public Task SaveAsync() => Task.CompletedTask;

    public ValueTask DisposeAsync()
    {
        _moduleCollection.Plotter.CleanUp();
        _trial.Dispose();
        return ValueTask.CompletedTask;
    }

    private void OnCollectionComplete(object sender, CollectionCompleteEvent e)
    {
        CollectionComplete?.Invoke(this, e);
    }
}
