/*
 * Wraps a device pipeline so API callers can pair, scan, disarm, zero sensors, read or change the
 * frequency set and start streams, with PipelineMutex serving as a one-slot lock for the long
 * device operations. CreateStreamContextAsync hands RaiseDataReady and RaiseCollectionComplete to
 * the context it builds. Each data batch is then re-raised as CollectionDataReady on this bridge,
 * and its frame event markers become RequestNewEventMarker requests. The constructor builds a live
 * data converter over the same pipeline, with this bridge as its source, and subscribes the
 * plotter to that converter's output.
 */
using SolmeLix.Bridge;
using SolmeLix.DataConverters;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Utils.TrignoConfiguration;
using EldaDex.API.Configuration;
using EldaDex.API.Enums;
using EldaDex.API.Extensions;
using EldaDex.API.StreamContext;
using EldaDex.API.StreamContext.TrialConfiguration;
using EldaDex.Events.EventMarkers;
using EldaDex.FileManagement;
using EldaDex.Plotter;
using EldaDex.Properties;
using EldaDex.Settings;
using EldaDex.Settings.Models;
using EldaDex.TCU;
using EldaDex.Utility;
using Microsoft.Extensions.Logging;
using EldaDex.Events.DataReady;
using Plotter.Enums;

namespace EldaDex.API;

public class ApiPipelineBridge : ICustomDataReadySource, IRaiseBridgeCollectionDataReady, IRaiseEventMarkerEvents
{
    private readonly LiveDataYTConverter _liveDataYTConverter;
    private CancellationTokenSource _pairingCancellationTokenSource;
    private ILogger _logger;
    /// <summary>
    /// Counts frames re-raised by RaiseDataReady since the last collection completed;
    /// RaiseCollectionComplete sets it back to 0.
    /// </summary>
    private uint _numFramesProcessed = 0;

    #region IRaiseEventMarkerEvents
    public event EventHandler<RequestNewEventMarkerEventArgs> RequestNewEventMarker;
	public event EventHandler<RequestDeleteEventMarkerEventArgs> RequestDeleteEventMarker;

	public event EventHandler<RequestNewEventMarkerPairEventArgs> RequestNewEventMarkerPair;
	public event EventHandler<RequestDeleteEventMarkerPairEventArgs> RequestDeleteEventMarkerPair;
	public event EventHandler<RequestNewEventMarkerGroupEventArgs> RequestNewEventMarkerGroup;
	public event EventHandler<RequestDeleteEventMarkerGroupEventArgs> RequestDeleteEventMarkerGroup;

	public event EventHandler<EventMarkerTreeStructureEventArgs> RequestEventMarkerTreeStructureUpdate;
	#endregion

	#region IRaiseBridgeCollectionDataReady

	public event EventHandler<CollectionCompleteEvent> CollectionComplete;
	public event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady;

	#endregion

    #region Private Toolbox Instances
    public ModuleCollection ModuleCollection { get; } = new();
    #endregion

    #region Constructors
    /// <summary>
    /// The TCU factory receives this bridge while the constructor is still running. At that point
    /// the pipeline, settings, base type, configuration manager and mutex are set, but
    /// ModuleCollection.Plotter and FileUtility are not yet assigned.
    /// </summary>
    internal ApiPipelineBridge(
        Pipeline evrelixPipeline,
        EvrelixParameters evrelixParameters,
        SettingsManager settingsManager,
        Func<ApiPipelineBridge, TCUBridge> tcuBridgeFactory,
        PlotterBridge plotter,
        FileUtilityBridge fileUtility)
    {
        _logger = DebugLog.LoggerFactory.CreateLogger<ApiPipelineBridge>();

        //Assume control of the API.
        EvrelixPipeline = evrelixPipeline;

        Settings = settingsManager.Settings;

        TrignoBaseType = EvrelixPipeline.GetBaseType();
        ConfigurationManager = new ConfigurationManager(evrelixParameters.ProjectInfo);

        PipelineMutex = new SemaphoreSlim(1);

        _liveDataYTConverter = new(evrelixPipeline, this);
        ModuleCollection.TCU = tcuBridgeFactory(this);
        ModuleCollection.Plotter = plotter;
        // Reads ModuleCollection.Plotter, so this line must stay after the assignment above.
        _liveDataYTConverter.DataReady += ModuleCollection.Plotter.CollectionDataReadyDelegate;

        ModuleCollection.FileUtility = fileUtility;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// True when the pipeline is not IDLE or some caller holds PipelineMutex (CurrentCount 0); the
    /// frequency-set and erase methods throw rather than wait when this is true.
    /// </summary>
    public bool IsPipelineBusy =>
	    EvrelixPipeline.CurrentState != Pipeline.ProcessState.IDLE || PipelineMutex.CurrentCount == 0;
    public Pipeline EvrelixPipeline { get; private set; }
	public SettingsModel Settings { get; }
    public TrignoBaseType TrignoBaseType { get; private set; }
    public SemaphoreSlim PipelineMutex { get; private set; }

    #endregion

    #region Public Methods

    #region Device Setup
    /// <summary>
    /// Reads and writes go to the PipelineController singleton, so the value is not stored per
    /// bridge.
    /// </summary>
    public int FrameThroughput
    {
        get => PipelineController.Instance.GetFrameThroughput();
        set => PipelineController.Instance.SetFrameThroughput(value);
    }
    #endregion

    #region Configuration
    public ConfigurationManager ConfigurationManager { get; }
	public Type ConfigType { get; private set; }
	/// <summary>
	/// The delay in frames is derived from the current FrameThroughput and set on the live
	/// converter before the context is built. The wrapper receives the mutex, the pipeline and a
	/// completion callback that raises CollectionComplete and resets the frame count.
	/// </summary>
	public async Task<IStreamContext> CreateStreamContextAsync<TTrialConfig>(
		IStreamContextConfiguration<TTrialConfig> streamConfig, TTrialConfig trialConfig)
	{
		if (trialConfig is IDelayedTrialConfiguration delayedTrialConfig)
		{
			_liveDataYTConverter.SetStreamDelay(delayedTrialConfig.GetNumberOfFramesToSkip(FrameThroughput));
		}

		var context = await streamConfig.GetContext(trialConfig, EvrelixPipeline, this, ModuleCollection, RaiseDataReady);
		return new StreamContextStateWrapper(
			PipelineMutex,
			EvrelixPipeline,
			context,
            (_, e) => RaiseCollectionComplete(_, e));
	}

	/// <summary>
	/// Cancels the pairing token, then takes and immediately releases the mutex, so the returned
	/// task completes only after whichever operation holds it has released it. If no pairing has
	/// started, the null-conditional skips the cancel.
	/// </summary>
	public async Task CancelPairAsync()
	{
		_pairingCancellationTokenSource?.Cancel();
		await PipelineMutex.WaitAsync();
		PipelineMutex.Release();
	}

	public async Task<bool> PairAsync(int sensorNumber)
	{
		// The source is created before waiting on the mutex, so a CancelPairAsync issued while
		// this call is still queued cancels this attempt.
		_pairingCancellationTokenSource = new CancellationTokenSource();
		await PipelineMutex.WaitAsync();
		try
		{
			var manager = EvrelixPipeline.TrignoRfManager;
			// Adds a component only while the component count does not exceed
			// SupportedNumberOfSlots; otherwise the method falls through and returns false.
			if (manager.Components.Count() <= manager.SupportedNumberOfSlots())
			{
				return await manager.AddTrignoComponent(_pairingCancellationTokenSource.Token, sensorNumber);
			}
		}
		catch (Exception e)
		{
			// Failures are logged, not rethrown, and the method then returns false.
			DebugLog.Write(e.ToString());
		}
		finally
		{
			PipelineMutex.Release();
		}

		return false;
	}

	public async Task<bool> ScanAsync()
	{
		await PipelineMutex.WaitAsync();
		try
		{
			var pipeline = EvrelixPipeline;
			// Each existing component is deselected and then removed before the scan starts.
			foreach (var comp in pipeline.TrignoRfManager.Components)
			{
				await pipeline.TrignoRfManager.DeselectComponentAsync(comp);
				pipeline.TrignoRfManager.RemoveTrignoComponent(comp);
			}
			return await pipeline.Scan();
		}
		catch (Exception e)
		{
			DebugLog.Write(e.ToString());
		}
		finally
		{
			PipelineMutex.Release();
		}

		return false;
	}

	public async Task DisarmAsync()
	{
		await PipelineMutex.WaitAsync();
		try
		{
			// Runs on the thread pool, disarming before deselecting all components; exceptions are
			// logged and swallowed, and the mutex is released either way.
			await Task.Run(async () =>
			{
				await EvrelixPipeline.DisarmPipeline();
				await EvrelixPipeline.DeselectAllComponentsAsync();
			});
		}
		catch (Exception ex)
		{
			DebugLog.Write(ex.ToString());
		}
		finally
		{
			PipelineMutex.Release();
		}
	}
	#endregion
	#region Event Handlers
	/// <summary>
	/// Re-raises with this bridge as sender, then resets the frame count for the next collection.
	/// </summary>
	private void RaiseCollectionComplete(object sender, CollectionCompleteEvent e)
	{
		CollectionComplete?.Invoke(this, e);
        _numFramesProcessed = 0;
    }

	/// <summary>
	/// Subscribers to CollectionDataReady get the batch first, then every event marker in every
	/// frame becomes an Api-type RequestNewEventMarker request.
	/// </summary>
	private void RaiseDataReady(object sender, ComponentDataReadyEventArgs e)
	{
		CollectionDataReady?.Invoke(this, e);

		foreach (var frame in e.Data)
		{
			foreach (var eventMarker in frame.EventMarkers)
			{
                // Frame number times 0.0135 plus the marker's EventTime: for frame 200 and
                // EventTime 0.01 this gives 2.7 + 0.01 = 2.71.
                var eventMarkerTime = frame.FrameNumber * 0.0135 + eventMarker.EventTime;
				var label = Resources.APIEvent;

				var args = new RequestNewEventMarkerEventArgs(
					eventMarkerTime,
					eventName: "API Event",
					label: label,
					eventType: EventType.Api);

				RequestNewEventMarker?.Invoke(this, args);
			}

            _numFramesProcessed += 1;
        }
	}
	#endregion

	/// <summary>
	/// Throws instead of waiting when busy, and throws ApplicationException when the manager
	/// reports failure; otherwise the result is mapped to FrequencySet by the static converter.
	/// </summary>
	public FrequencySet GetFrequencySet()
	{
		if (IsPipelineBusy)
		{
			throw new InvalidOperationException("Could not get the frequency set: The base is currently in use.");
		}

			var result = EvrelixPipeline.TrignoRfManager.GetFrequencySet(0, out var freqSet);
		if (!result)
		{
			throw new ApplicationException("Failed to get frequency set");
		}
		return _freqSetConverter.ToEnum(freqSet);
	}

	/// <summary>
	/// Uses the same busy check as GetFrequencySet; the return value is ChangeFrequencySet's own
	/// result.
	/// </summary>
	public bool SetFrequencySet(FrequencySet freqSet)
	{
		if (IsPipelineBusy)
		{
			throw new InvalidOperationException("Could not set the frequency set: The base is currently in use.");
		}
			return EvrelixPipeline.ChangeFrequencySet(_freqSetConverter.ToOther(freqSet));
	}

	/// <summary>
	/// Throws when busy, or when base memory is read-only (logging a warning first); otherwise
	/// returns EraseAllMemory's result.
	/// </summary>
	public bool EraseTrignoDeviceMemory()
	{
		if (IsPipelineBusy)
		{
			throw new InvalidOperationException("Could not erase Trigno device memory: The base is currently in use.");
		}
		if (EvrelixPipeline.MemorySettings.IsBaseMemoryReadOnly)
		{
			_logger.LogWarning("Failed to erase device memory. Device memory is read-only mode.");
			throw new InvalidOperationException("Failed to erase device memory. Device memory is read-only mode.");
		}
		return EvrelixPipeline.EraseAllMemory();
	}

	/// <summary>
	/// An exception here is logged and leaves the result false.
	/// </summary>
	public async Task<bool> ZeroSensors()
	{
		await PipelineMutex.WaitAsync();
		var result = false;
		try
		{
			result = EvrelixPipeline.TrignoLinkManager.ZeroSensors();
		}
		catch (Exception e)
		{
			DebugLog.Write(e.ToString());
		}
		finally
		{
			PipelineMutex.Release();
		}

		return result;
	}
	#endregion

	/// <summary>
	/// One converter shared by all instances: ToEnum serves reads and ToOther serves writes.
	/// </summary>
	private static readonly FrequencySetTypeConverter _freqSetConverter = new();
}
