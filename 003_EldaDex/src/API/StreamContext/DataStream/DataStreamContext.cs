/*
 * Runs a data-collection trial from configuration through start, stop, save and disposal.
 * ConfigureStreamAsync sets up inputs and transforms through the TCU module, and
 * ConfigureConsumingModules builds the bridge components into _configuredComponents and, when live
 * plots are on, wires the plotter. StartAsync then uses those components. For non-preview trials
 * StartAsync creates a trial record and four file writers, and subscribes each to its producer:
 * shpf data, event markers, metrics table and plot configuration. The writer collection owns the
 * writers. They are opened before the pipeline starts, saved in SaveAsync, and closed and disposed
 * in DisposeAsync after every subscription is dropped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evrelix.FileManager.FileManagement.Model;
using SolmeLix.Bridge;
using SolmeLix.Components;
using SolmeLix.Configurations;
using SolmeLix.Contracts;
using SolmeLix.DataConverters;
using SolmeLix.EvrelixDevices;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using EldaDex.API.Extensions;
using EldaDex.API.StreamContext.TrialConfiguration;
using EldaDex.API.Utility;
using EldaDex.Events.DataReady;
using EldaDex.Events.EventMarkers;
using EldaDex.Events.MetricsTable;
using EldaDex.Events.PlotConfiguration;
using EldaDex.FileManagement.EventMarkers;
using EldaDex.FileManagement.MetricsTable;
using EldaDex.FileManagement.PlotConfiguration;
using EldaDex.FileManagement.Shpf;
using EldaDex.Models;
using EldaDex.Utility;

namespace EldaDex.API.StreamContext.DataStream;

internal class DataStreamContext : IInternalStreamContext
{
    private readonly Pipeline _pipeline;
    private readonly ApiPipelineBridge _apiBridge;
    private readonly ModuleCollection _moduleCollection;
    private readonly IDataStreamTrialConfiguration _trialConfig;
    private readonly ITrialInitializationContext _trialInitContext;
    private readonly EventHandler<ComponentDataReadyEventArgs> _raiseBridgeDataReadyEvent;
    private readonly BridgeDataReadySubscriptionManager _bridgeDataReadySubManager;
    private readonly ApiDataReadySubscriptionManager _apiDataReadySubManager;
    private readonly StreamClock _streamClock;
    private readonly EventMarkerSubscriptionManager _eventMarkerSubManager;
    private readonly MetricsTableSubscriptionManager _metricsTableSubManager;
    private readonly PlotConfigurationSubscriptionManager _plotConfigurationSubManager;
    
    /// <summary>
    /// Null until ConfigureConsumingModules runs; the shpf writer and the plotter both read it.
    /// </summary>
    private List<MasterBridgeComponent> _configuredComponents;
    /// <summary>
    /// Holds every writer made by InitializeFileWriting and stays empty for preview trials.
    /// </summary>
    private readonly FileManagement.WritingContexts.FileWriterCollection _fileWriterCollection = new();
    
    public event EventHandler<CollectionCompleteEvent> CollectionComplete;
    
    public DataStreamContext(Pipeline pipeline,
        ApiPipelineBridge apiBridge,
        ModuleCollection moduleCollection,
        IDataStreamTrialConfiguration trialConfig, 
        ITrialInitializationContext trialInitContext,
        EventHandler<ComponentDataReadyEventArgs> raiseBridgeDataReadyEvent,
        BridgeDataReadySubscriptionManager bridgeDataReadySubManager,
        StreamClock streamClock,
        EventMarkerManager eventMarkerManager,
        MetricsTableManager metricsTableManager,
        PlotConfigurationManager plotConfigurationManager)
    {
        _pipeline = pipeline;
        _apiBridge = apiBridge;
        _moduleCollection = moduleCollection;
        _trialConfig = trialConfig;
        _trialInitContext = trialInitContext;
        _raiseBridgeDataReadyEvent = raiseBridgeDataReadyEvent;
        _bridgeDataReadySubManager = bridgeDataReadySubManager;
        _streamClock = streamClock;
        
        _apiDataReadySubManager = new ApiDataReadySubscriptionManager(pipeline, OnCollectionComplete);
        _eventMarkerSubManager = new EventMarkerSubscriptionManager(eventMarkerManager);
        _metricsTableSubManager = new MetricsTableSubscriptionManager(metricsTableManager);
        _plotConfigurationSubManager = new PlotConfigurationSubscriptionManager(plotConfigurationManager);
    }
    
    public async Task ConfigureStreamAsync()
    {
        await Task.Run(async () =>
        {
            _pipeline.SetActiveDataSources(new List<SourceType> { SourceType.EvrelixTrignoBase, SourceType.EvrelixTrignoRf });
            await _moduleCollection.TCU.SelectComponentsAsync();
            // Set true here and cleared in DisposeAsync.
            _moduleCollection.TCU.IsStreaming = true;
            _moduleCollection.TCU.SetComponentChannelNamesFromUserInput();
            _pipeline.ApplyInputConfigurations(_trialConfig);
            
            // When the trial config already has a list, the generated sets are appended to that
            // same list, so the config's list is changed in place.
            var transformConfiguration = _trialConfig.TransformConfiguration ?? new List<TransformSet>();
            var generatedTransforms = await _moduleCollection.TCU.GenerateTransformSetsAsync();
            foreach (var transformSet in generatedTransforms)
            {
                transformConfiguration.Add(transformSet);
            }
            
            var outConfig = _pipeline.ConfigureTransforms(transformConfiguration);
            _pipeline.ApplyOutputConfigurations(outConfig);
            // Transform channel names are applied only after the output configuration has been
            // applied.
            _moduleCollection.TCU.SetTransformChannelsNamesFromUserInput(_pipeline.TransformManager);
            _pipeline.TrignoRfManager.SetDacChannelConfigurationControl();
        });
    }
    
    public async Task<IEnumerable<MasterBridgeComponent>> ConfigureConsumingModules()
    {
        await Task.Run(() =>
        {
            // Names from user input are set again right before components are created, so the
            // components carry the current names.
            _moduleCollection.TCU.SetComponentChannelNamesFromUserInput();
            _moduleCollection.TCU.ApplyUidsIfCompsHaveDefaultName();
            // The bridge is always an event marker producer, even with live plots off.
            _eventMarkerSubManager.AddProducer(_apiBridge);
            
            var numFramesToSkip = _trialConfig.GetNumberOfFramesToSkip(PipelineController.Instance.GetFrameThroughput());
            _configuredComponents = _pipeline.CreateConfiguredComponents(numFramesToSkip);
            // Channels of sensors not selected in TCU.BridgeSensors are hidden on the created
            // components.
            _configuredComponents.HideUnselectedChannels(_moduleCollection.TCU.BridgeSensors);
        });
        
        // The plotter both produces and consumes markers, metrics and plot layout, but only when
        // live plots are enabled.
        if ((_apiBridge.Settings.PlotterSettings).AreLivePlotsEnabled)
        {
            _eventMarkerSubManager.AddProducer(_moduleCollection.Plotter);
            _eventMarkerSubManager.AddConsumer(_moduleCollection.Plotter);
            
            _metricsTableSubManager.AddProducer(_moduleCollection.Plotter);
            _metricsTableSubManager.AddConsumer(_moduleCollection.Plotter);
            
            _plotConfigurationSubManager.AddProducer(_moduleCollection.Plotter);
            _plotConfigurationSubManager.AddConsumer(_moduleCollection.Plotter);
            
            _moduleCollection.Plotter.CreatePlotConfigurationFromPreStream(_configuredComponents);
            _moduleCollection.Plotter.ConfigurePlotter(_configuredComponents,
                EvrelixParameters.Instance.PlotterUserControlContainer);
            _moduleCollection.Plotter.AddStreamClock(_streamClock);
        }
        
        return _configuredComponents;
    }
    
    public async Task StartAsync()
    {
        _pipeline.SetCollectionLength(_trialConfig, _trialConfig.Delay);
        
        // Preview trials skip the trial record and all file writers.
        if (!_trialConfig.IsPreview)
        {
            await Task.Run(InitializeFileWriting);
        }
        
        InitializePlots();
        
        EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler =
            _trialConfig.GetApiDataReadyEventHandler(_raiseBridgeDataReadyEvent);
        // The consumer is attached before the pipeline starts so no early frame is missed.
        _apiDataReadySubManager.SetConsumer(dataReadyEventHandler);
        
        // Writers are opened before Start so the first frames can be written.
        _fileWriterCollection.Open();
        await Task.Run(_pipeline.Start);
    }

    private void InitializeShpfFileWriting(Trial trial)
    {
        IShpfFileWritingContext shpfWritingContext =
            _moduleCollection.FileUtility.CreateDbShpfFileWritingContext(trial,
                _configuredComponents,
                _trialInitContext.ApplicationVersion,
                _trialInitContext.RepoManager,
                "main.shpf");
        
        // The shpf writer consumes bridge data-ready events, which carry the stream samples.
        _bridgeDataReadySubManager.AddConsumer(shpfWritingContext);
        _fileWriterCollection.Add(shpfWritingContext);
    }

    private void InitializeEventMarkerFileWriting(Trial trial)
    {
        EventMarkerFileWritingContext eventMarkerWritingContext =
            _moduleCollection.FileUtility.CreateEventMarkerFileWritingContext(trial,
                _trialInitContext.RepoManager,
                "eventmarker.json");
        
        _eventMarkerSubManager.AddConsumer(eventMarkerWritingContext);
        _fileWriterCollection.Add(eventMarkerWritingContext);
    }
    
    private void InitializeMetricsTableFileWriting(Trial trial)
    {
        MetricsTableFileWritingContext metricsTableWritingContext =
            _moduleCollection.FileUtility.CreateMetricsTableFileWritingContext(trial,
                _trialInitContext.RepoManager,
                "metricstable.json");
        
        _metricsTableSubManager.AddConsumer(metricsTableWritingContext);
        _fileWriterCollection.Add(metricsTableWritingContext);
    }

    private void InitializePlotConfigurationFileWriting(Trial trial)
    {
        PlotConfigurationFileWritingContext plotConfigurationWritingContext =
            _moduleCollection.FileUtility.CreatePlotConfigurationFileWritingContext(trial,
                _trialInitContext.RepoManager,
                "plotconfiguration.json");
        
        _plotConfigurationSubManager.AddConsumer(plotConfigurationWritingContext);
        _fileWriterCollection.Add(plotConfigurationWritingContext);
    }
    
    private void InitializePlots()
    {
        if (!_apiBridge.Settings.PlotterSettings.AreLivePlotsEnabled) return;
        // Runs synchronously on the container's UI thread and applies a default layout only if
        // none is shown yet, so an existing layout is kept.
        EvrelixParameters.Instance.PlotterUserControlContainer.Dispatcher.Invoke(() =>
        {
            if (EvrelixParameters.Instance.PlotterUserControlContainer.Children.Count == 0)
            {
                _moduleCollection.Plotter.DefaultPlotConfiguration(10);
            }
        });
    }
    
    public async Task StopAsync()
    {
        // The writers stay open for SaveAsync and are closed in DisposeAsync, as after a timed or
        // trigger-stopped run, so no data arrives at a closed writer.
        await _pipeline.Stop();
    }
    
    public Task SaveAsync()
    {
        // Preview trials have no writers to save.
        if (!_trialConfig.IsPreview)
        {
            _fileWriterCollection.Save();
        }

        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Unsubscribes before cleanup so no marker, metric or layout event reaches a disposed
    /// consumer. For non-preview trials the writers are closed here before disposal.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _eventMarkerSubManager.Unsubscribe();
        _metricsTableSubManager.Unsubscribe();
        _plotConfigurationSubManager.Unsubscribe();
        // Pairs with the streaming flag and the UID naming set in the configure steps.
        _moduleCollection.TCU.IsStreaming = false;
        _moduleCollection.TCU.ResetNamesIfUidWasApplied();
        // The plotter is cleaned up even when live plots were off.
        _moduleCollection.Plotter.CleanUp();
        if (!(_trialConfig.IsPreview)) 
            await Task.Run(() =>
        {
            // Writers are closed before disposal, on a pool thread, after all subscriptions are
            // gone.
            _fileWriterCollection.Close();
            _fileWriterCollection.Dispose();
        });
    }

    private void OnCollectionComplete(object sender, CollectionCompleteEvent e)
    {
        CollectionComplete?.Invoke(this, e);
    }

    public async Task DisarmIfConfiguringIsNeeded()
    {
        // The pipeline is disarmed only when the trigger configurer reports that the current DS
        // configuration needs reconfiguring.
        if (_trialConfig.TriggerConfigurer.NeedsReconfiguration(_pipeline.GetDsConfig()))
        {
            await _pipeline.DisarmPipeline();
        }
    }
    
    private async Task InitializeFileWriting()
    {
        // The trial record stores whether start and stop input triggers are enabled.
        Evrelix.FileManager.FileManagement.Model.Trial trial =
            _moduleCollection.FileUtility.CreateDbTrial(_trialInitContext.TrialName,
                _trialConfig.TriggerConfigurer.IsStartInputTriggerEnabled,
                _trialConfig.TriggerConfigurer.IsStopInputTriggerEnabled);
        
        // The trial is attached to the context before its expected length is set and writers are
        // built on it.
        await _trialInitContext.AttachToContextAsync(trial);
        // An expected length is recorded only for timed collections.
        if (_trialConfig.IsTimedCollection())
        {
            trial.SetExpectedCollectionLength(_trialConfig.CollectionLength);
        }

        // Each writer is subscribed to its manager and added to _fileWriterCollection, so Open,
        // Save and Close reach all four.
        InitializeShpfFileWriting(trial);
        InitializeEventMarkerFileWriting(trial);
        InitializeMetricsTableFileWriting(trial);
        InitializePlotConfigurationFileWriting(trial);
    }
}
