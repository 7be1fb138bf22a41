/*
 * Sets up a calibration stream on the pipeline and records, for each requested channel, which Guid
 * will carry its data. ConfigureStreamAsync activates the Trigno base and RF sources, builds
 * calibration transform paths and fills the trial config's CalibrationChannelMap and
 * _displayedChannels. Channels with a transform path are mapped by their transform's output Guid,
 * and the others by their own Guid. StartAsync sets the collection length and the data-ready
 * consumer before the pipeline starts. CollectionComplete is re-raised from the subscription
 * manager with this context as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolmeLix.Channels;
using SolmeLix.Channels.Trigno;
using SolmeLix.Components.TrignoRf;
using SolmeLix.Configurations;
using SolmeLix.Contracts;
using SolmeLix.EvrelixDevices;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using EldaDex.API.Enums;
using EldaDex.API.Extensions;
using EldaDex.Events.DataReady;
using EldaDex.Models;
using EldaDex.Utility;

namespace EldaDex.API.StreamContext.CalibrationStream;

internal class CalibrationStreamContext : IInternalStreamContext
{
    private static readonly ChannelTypesHelper _channelTypesHelper = new ChannelTypesHelper();
    
    private readonly Pipeline _pipeline;
    private readonly EventHandler<ComponentDataReadyEventArgs> _raiseBridgeDataReadyEvent;
    private readonly ApiDataReadySubscriptionManager _apiDataReadySubManager;
    protected readonly ICalibrationStreamTrialConfiguration _trialConfig;
    protected readonly List<Guid> _displayedChannels = new();
    
    public event EventHandler<CollectionCompleteEvent> CollectionComplete;
    
    public CalibrationStreamContext(Pipeline pipeline,
        ICalibrationStreamTrialConfiguration trialConfig,
        EventHandler<ComponentDataReadyEventArgs> raiseBridgeDataReadyEvent)
    {
        _pipeline = pipeline;
        _trialConfig = trialConfig;
        _raiseBridgeDataReadyEvent = raiseBridgeDataReadyEvent;
        _apiDataReadySubManager = new ApiDataReadySubscriptionManager(pipeline, OnCollectionComplete);
    }
    
    public async Task ConfigureStreamAsync()
    {
        _pipeline.SetActiveDataSources(new List<SourceType> { SourceType.EvrelixTrignoBase, SourceType.EvrelixTrignoRf });
        foreach (SensorTrignoRf rfSensor in _pipeline.TrignoRfManager.Components)
        {
            // Only RF sensors flagged IsSelected are passed to SelectComponentAsync, which is
            // reached through the IManager interface.
            if (rfSensor.IsSelected) await ((IManager)_pipeline.TrignoRfManager).SelectComponentAsync(rfSensor);
        }
        _pipeline.ApplyInputConfigurations();
        
        // Only enabled channels get ids, so per-type indexes count enabled channels only: two
        // enabled channels of one type get indexes 0 and 1 even if a disabled one sits between
        // them.
        var channels = MapChannelsToIds(_trialConfig.Sensor.TrignoChannels.Where(c => c.IsEnabled).Cast<ChannelTrigno>());
        var transformSets = new List<TransformSet>();
        foreach (var channelId in _trialConfig.ChannelIds)
        {
            // Throws KeyNotFoundException if a requested id does not match an enabled channel.
            ChannelTrigno inputChannel = channels[channelId];
            List<Transform> transformPath =
                CalibrationTransformPathFactory.GetCalibrationTransformPath(_trialConfig.CalibrationType,
                    inputChannel);

            // A channel with a transform path is deferred; its map entry is added after output
            // configuration, keyed by the output channel's Guid.
            if (transformPath.Count > 0)
            {
                transformSets.Add(new TransformSet(inputChannel, transformPath));
                continue;
            }

            // Dictionary.Add throws if the Guid is already mapped, for instance when ChannelIds
            // lists the same id twice.
            _trialConfig.CalibrationChannelMap.GuidChannelIdMap.Add(inputChannel.Id, channelId);
            _displayedChannels.Add(inputChannel.Id);
        }

        OutputConfig outConfig = _pipeline.ConfigureTransforms(transformSets);
        _pipeline.ApplyOutputConfigurations(outConfig);
        foreach (TransformSet transformSet in transformSets)
        {
            // Single throws unless the set has exactly one input and one final output channel.
            Channel inputChannel = transformSet.mChannelGroup.Single();
            Channel outputChannel = transformSet.GetFinalOutputChannels().Single();
            (string, int) inputChannelId = channels.Single(kvp => kvp.Value == inputChannel).Key;
            _trialConfig.CalibrationChannelMap.GuidChannelIdMap.Add(outputChannel.Id, inputChannelId);
            _displayedChannels.Add(outputChannel.Id);
        }
    }
    
    public virtual Task<IEnumerable<MasterBridgeComponent>> ConfigureConsumingModules()
    {
        var numFramesToSkip = _trialConfig.GetNumberOfFramesToSkip(PipelineController.Instance.GetFrameThroughput());
        IEnumerable<MasterBridgeComponent> configuredComponents =
            _pipeline.CreateConfiguredComponents(numFramesToSkip);

        return Task.FromResult(configuredComponents);
    }
    
    public virtual async Task StartAsync()
    {
        // The collection length is set before the pipeline starts, so it applies to this run.
        _pipeline.SetCollectionLength(_trialConfig, _trialConfig.Delay);
        
        EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler =
            _trialConfig.GetApiDataReadyEventHandler(_raiseBridgeDataReadyEvent);
        // The consumer is attached before Start so the first frames reach the handler.
        _apiDataReadySubManager.SetConsumer(dataReadyEventHandler);
        await Task.Run(_pipeline.Start);
    }
    
    public async Task StopAsync()
    {
        await _pipeline.Stop();
    }

    public virtual Task SaveAsync() => Task.CompletedTask;

    public virtual ValueTask DisposeAsync() => ValueTask.CompletedTask;

    /// <summary>
    /// Keys are assigned in enumeration order as (type name, running count for that type); for
    /// types A, B, A the ids are (A,0), (B,0), (A,1).
    /// </summary>
    private static Dictionary<(string, int), ChannelTrigno> MapChannelsToIds(IEnumerable<ChannelTrigno> channels)
    {
        var channelTypeCount = new Dictionary<string, int>();
        var channelMap = new Dictionary<(string, int), ChannelTrigno>();
        
        foreach (var channel in channels)
        {
            string channelTypeStr = _channelTypesHelper.ToString(channel.Type);
            if (!channelTypeCount.ContainsKey(channelTypeStr))
            {
                channelTypeCount.Add(channelTypeStr, 0);
            }

            // The post-increment uses the current count as the index, then bumps it for the next
            // channel of that type.
            var channelId = (channelTypeStr, channelTypeCount[channelTypeStr]++);
            channelMap.Add(channelId, channel);
        }

        return channelMap;
    }
    
    private void OnCollectionComplete(object sender, CollectionCompleteEvent e)
    {
        CollectionComplete?.Invoke(this, e);
    }
    
    /// <summary>
    /// A calibration stream never disarms the pipeline here.
    /// </summary>
    public Task DisarmIfConfiguringIsNeeded()
    {
        return Task.CompletedTask;
    }
}
