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
using EldaDex.API.Utility;
using EldaDex.Events.DataReady;
using EldaDex.Events.PlotConfiguration;
using EldaDex.Models;
using EldaDex.Utility;
using EldaDex.Utility.Extensions;

namespace EldaDex.API.StreamContext.SimulatedStream;

/// <summary>
/// Stream context for a simulated stream: the pipeline's simulated data source streams one
/// simulated sensor per component of the stored trial, with the same channels, which are handed
/// the trial's recorded samples; the stream is plotted with the trial's plot configuration but
/// written to no file.
/// </summary>
internal class SimulatedStreamContext : IInternalStreamContext
{
    private readonly Pipeline _pipeline;
    private readonly ModuleCollection _moduleCollection;
    private readonly MasterBridgeTrial _trial;
    private readonly ISimulatedStreamTrialConfiguration _trialConfig;
    private readonly EventHandler<ComponentDataReadyEventArgs> _raiseBridgeDataReadyEvent;
    private readonly ApiDataReadySubscriptionManager _apiDataReadySubManager;
    private readonly StreamClock _streamClock;
    private int _numberOfFramesStreamed;

    public event EventHandler<CollectionCompleteEvent> CollectionComplete;

    public SimulatedStreamContext(Pipeline pipeline,
        ModuleCollection moduleCollection,
        MasterBridgeTrial trial,
        ISimulatedStreamTrialConfiguration trialConfig,
        EventHandler<ComponentDataReadyEventArgs> raiseBridgeDataReadyEvent,
        StreamClock streamClock)
    {
        _pipeline = pipeline;
        _moduleCollection = moduleCollection;
        _trial = trial;
        _trialConfig = trialConfig;
        _raiseBridgeDataReadyEvent = raiseBridgeDataReadyEvent;
        _streamClock = streamClock;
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
            // The plots are made from the trial's plot configuration, or its default layout.
            var plotConfigurationManager = new PlotConfigurationManager();
            plotConfigurationManager.PlotConfigurationChanged += _moduleCollection.Plotter.OnPlotConfigurationChanged;
            plotConfigurationManager.InitializeFromTrial(_trial);
            if (plotContainer.Children.Count == 0)
            {
                _moduleCollection.Plotter.DefaultPlotConfiguration(10);
            }
        });
        _moduleCollection.Plotter.AddStreamClock(_streamClock);

        return Task.FromResult<IEnumerable<MasterBridgeComponent>>(_trial.Components);
    }

    /// <summary>
    /// The simulated source has no trigger settings, so nothing needs disarming.
    /// </summary>
    public Task DisarmIfConfiguringIsNeeded() => Task.CompletedTask;

    public async Task StartAsync()
    {
        // The stream ends when the trial's data does, as a timed recording ends.
        _pipeline.RunTime = _trial.CollectionLength;
        _apiDataReadySubManager.SetConsumer(OnSimulatedDataReady);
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
        _pipeline.TrignoSimulatedManager.Components.RemoveAll(sensor => _trial.Components.Any(component => component.Guid == sensor.Id));
        _trial.Dispose();
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// The simulated channels carry the ids of the trial's channels, so each streamed frame takes
    /// the samples the trial recorded in its frame, from the first on; frames past the trial's end
    /// are not passed on.
    /// </summary>
    private void OnSimulatedDataReady(object sender, ComponentDataReadyEventArgs e)
    {
        var numberOfFrames = Math.Min(e.Data.Length, _trial.DataStream.TotalNumConcatenatedFrames - _numberOfFramesStreamed);
        if (numberOfFrames <= 0) return;
        var recordedFrames = _trial.DataStream.GetData(_numberOfFramesStreamed, numberOfFrames);
        _numberOfFramesStreamed += numberOfFrames;
        for (var i = 0; i < numberOfFrames; i++)
        {
            foreach (var channel in e.Data[i].SensorData.SelectMany(sensor => sensor.ChannelData))
            {
                channel.Data = recordedFrames[i][channel.Id].samples;
            }
        }
        _raiseBridgeDataReadyEvent(sender, new ComponentDataReadyEventArgs { Data = e.Data[..numberOfFrames] });
    }

    private void OnCollectionComplete(object sender, CollectionCompleteEvent e)
    {
        CollectionComplete?.Invoke(this, e);
    }
}
