/*
 * Combines the RF control utility with any other control utilities for the available data sources
 * and presents them as one bridge. The constructor requires an RF data source and builds the RF
 * bridge. It picks analog input controls by base type and registers a link utility when a link
 * source exists. Only after that does it initialize the control utility. Fan-out calls go to the
 * RF bridge first and then to each additional utility in order, so merged results keep that order.
 * Selection changes from both the RF bridge and the analog input settings are re-raised as one
 * event.
 */
using SolmeLix.EvrelixDevices;
using EldaDex.TCU.Configuration;
using EldaDex.TCU.TrignoLink;
using EldaDex.TCU.TrignoRf;
using EldaDex.TCU.TrignoRf.AnalogInput;
using IxdaVik.MVVM.Overlay;
using SolmeLix.Bridge;
using SolmeLix.Channels;
using SolmeLix.Contracts;
using SolmeLix.Transforms;
using Microsoft.Extensions.Logging;
using TrignoControlUtility_API;
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Utility.EventArguments;
using IRfBridge = TrignoControlUtility_API.Bridge.TrignoRf.IRfBridge;

namespace EldaDex.TCU;

public class TCUBridge : IControlUtilityBridge
{
    /// <summary>
    /// Holds the utilities other than the RF bridge. It is fixed at construction and is empty when
    /// no link data source is present.
    /// </summary>
    private readonly IControlUtilityBridge[] _additionalControlUtilities;
    private readonly IAnalogInputSettings _analogInputSettings;

    public event EventHandler AreAnySelectedChanged;
    public event EventHandler<ApplicationStateChangedEventArgs> ApplicationStateChanged;

    public TCUBridge(OverlayViewModel toastOverlayViewModel, OverlayViewModel overlayViewModel, ILoggerFactory loggerFactory, API.ApiPipelineBridge apiBridge, EvrelixParameters evrelixParameters, bool performInitialScan = true)
    {
        SourceType[] dataSourceTypes = apiBridge.EvrelixPipeline.GetDataSourceTypes();
        if (!dataSourceTypes.Contains(SourceType.TRIGNO_RF))
        {
            // this should always be handled BEFORE initializing the TCU
            throw new InvalidOperationException("Cannot initialize the TCU without an rf data source present");
        }
        RfBridge = new RfBridge(apiBridge, evrelixParameters, this);
        RfBridge.AreAnySelectedChanged += OnRfBridgeAreAnySelectedChanged;
        
        ITrignoRfManager trignoRfManager = apiBridge.EvrelixPipeline.TrignoRfManager;
        int supportedSlots = trignoRfManager.SupportedNumberOfSlots();
        
        // Only a Centro base gets working analog input controls; other bases get the disabled
        // analog input bridge.
        bool isCentro = apiBridge.TrignoBaseType == API.Enums.TrignoBaseType.Centro;
        
        TrignoControlUtilityBootstrapper bootstrapper;
        if (isCentro)
        {
            AnalogInputControlsBridge analogInputControlsBridge = new AnalogInputControlsBridge(trignoRfManager, apiBridge.ConfigurationManager.AnalogInputStorage, this);
            _analogInputSettings = analogInputControlsBridge;
            bootstrapper = new TrignoControlUtilityBootstrapper(toastOverlayViewModel, overlayViewModel, RfBridge,
                analogInputControlsBridge, supportedSlots, loggerFactory);
        }
        else
        {
            _analogInputSettings = new DisabledAnalogInputControlsBridge();
            bootstrapper = new TrignoControlUtilityBootstrapper(toastOverlayViewModel, overlayViewModel, RfBridge, supportedSlots, loggerFactory);
        }

        _analogInputSettings.AreAnalogInputsEnabledChanged += OnAreAnalogInputsEnabledChanged;
        // Forwards the bootstrapper's application state changes with this bridge as the sender.
        bootstrapper.ApplicationStateChange += (s, e) => ApplicationStateChanged?.Invoke(this, e);

        var additionalControlUtilities = new List<IControlUtilityBridge>();
        // since there are currently three different Data Source Types that do not meaningfully overlap, this contains will work, for now
        if (dataSourceTypes.Contains(SourceType.TRIGNO_LINK))
        {
            LinkBridge bridge = new LinkBridge(apiBridge.EvrelixPipeline);
            // The link utility is registered with one license when at least one link is reported,
            // and zero otherwise.
            int licenses = apiBridge.EvrelixPipeline.TrignoLinkManager.LinkCount() > 0 ? 1 : 0;
            bootstrapper.RegisterLinkControlUtility(bridge, licenses);
            additionalControlUtilities.Add(bridge);
        }

        _additionalControlUtilities = additionalControlUtilities.ToArray();
         
        // Initialization comes after every registration above, and performInitialScan is passed
        // through to it.
        bootstrapper.InitializeTCU(performInitialScan);
    }

    public RfBridge RfBridge { get; }
    public bool IsStreaming { get => RfBridge.IsStreaming; set => RfBridge.IsStreaming = value; }

    /// <summary>
    /// True when any RF sensor is selected or analog inputs are enabled; changes to either raise
    /// AreAnySelectedChanged.
    /// </summary>
    public bool AreAnySelected => RfBridge.AreAnySelected || _analogInputSettings.AreAnalogInputsEnabled;
    
    /// <summary>
    /// Flattens each utility's sensors into one sequence, with RF sensors first.
    /// </summary>
    public IEnumerable<ISensorBridge> BridgeSensors => PerformOnAllControlUtilities(c => c.BridgeSensors).SelectMany(u => u);

    public async Task<bool[]> SelectComponentsAsync()
    {
        // Selection tasks are started on every utility before sensors are refreshed. Their results
        // are awaited afterwards and concatenated, with RF results first.
        var selectionTasks = PerformOnAllControlUtilities(c => c.SelectComponentsAsync());
        RefreshSensors(); // this MUST be run BEFORE SetSelectedSensors
        return (await Task.WhenAll(selectionTasks)).SelectMany(s => s).ToArray();
    }

    public async Task<List<TransformSet>> GenerateTransformSetsAsync()
    {
        var transformSetTasks = PerformOnAllControlUtilities(c => c.GenerateTransformSetsAsync());
        return (await Task.WhenAll(transformSetTasks)).SelectMany(t => t).ToList();
    }

    /// <summary>
    /// Only the RF bridge scans; the additional utilities are not asked.
    /// </summary>
    public async Task<bool> ScanAsync()
    {
        return await RfBridge.ScanAsync();
    }

    public void RefreshSensors()
    {
        _analogInputSettings?.ApplyAnalogInputSettings(); // ***** this should ALWAYS run before the RfBridge refreshed sensors *****
        RfBridge.RefreshSensors();
    }

    #region Component Name & Id Bridging
    
    public void ApplyUidsIfCompsHaveDefaultName()
    {
        PerformOnAllControlUtilities(c => c.ApplyUidsIfCompsHaveDefaultName());
    }
    
    public void ResetNamesIfUidWasApplied()
    {
        PerformOnAllControlUtilities(c => c.ResetNamesIfUidWasApplied());
    }

    #endregion

    #region Setup Bridges

    public void SetupBridges(ISensorBridgeInitialization sensorBridgeInitialization)
    {
        PerformOnAllControlUtilities(c => c.SetupBridges(sensorBridgeInitialization));
    }

    #endregion
    
    #region Set Name From User Input

    public void SetComponentChannelNamesFromUserInput()
    {
        PerformOnAllControlUtilities(c => c.SetComponentChannelNamesFromUserInput());
    }

    public void SetTransformChannelsNamesFromUserInput(ITransformManager manager)
    {
        PerformOnAllControlUtilities(c => c.SetTransformChannelsNamesFromUserInput(manager));
    }
    
    #endregion

    #region Name Syncing

    public static void UpdateChannelNames(IEnumerable<Channel> channels, IEnumerable<ISensorChannelBridge> tcuChannels)
    {
        // Channels are matched to TCU channel bridges by internal name and take the bridge's name;
        // unmatched channels keep their own.
        var channelsToBridges = ChannelBridge.MapChannelToBridgeForSensor(tcuChannels, channels, chan => chan.InternalName);
        foreach (var (channel, bridge) in channelsToBridges)
        {
            channel.Name = bridge.Name;
        }
    }

    public static void UpdateTransformNames(ITransformManager transformManager, IEnumerable<ISensorBridge> tcuBridges)
    {
        // Groups transform output channels by the Guid of their parent sensor.
        Dictionary<Guid, List<Channel>> sensorsToTransformChannels = new();

        foreach (Channel transformChannel in transformManager.TransformList.SelectMany(transform => transform.OutputChannels))
        {
            IReadOnlyList<Guid> parentSensorGuids = transformManager.GetParentSensorGuids(transformChannel.Id);

            // Only channels derived from exactly one sensor are grouped; channels with no parent
            // or with several parents are not renamed.
            if (parentSensorGuids.Count == 1)
            {
                if (!sensorsToTransformChannels.ContainsKey(parentSensorGuids[0]))
                {
                    sensorsToTransformChannels.Add(parentSensorGuids[0], new());
                }
                sensorsToTransformChannels[parentSensorGuids[0]].Add(transformChannel);
            }
        }

        foreach (ISensorBridge bridge in tcuBridges)
        {
            // For example, a transform channel whose single parent is sensor X takes its name from
            // the channel bridge with the same internal name under the TCU bridge whose Id is X.
            if (sensorsToTransformChannels.ContainsKey(bridge.Id))
            {
                TCUBridge.UpdateChannelNames(sensorsToTransformChannels[bridge.Id], bridge.SensorBridgeChannels);
            }
        }
    }

    #endregion
    
    private List<T> PerformOnAllControlUtilities<T>(Func<IControlUtilityBridge, T> func)
    {
        // The RF bridge is always invoked first, then each additional utility in array order.
        List<T> toReturn = new() { func.Invoke(RfBridge) };
        foreach (IControlUtilityBridge controlUtilityBridge in _additionalControlUtilities)
        {
            toReturn.Add(func.Invoke(controlUtilityBridge));
        }

        return toReturn;
    }
    
    private void PerformOnAllControlUtilities(Action<IControlUtilityBridge> action)
    {
        action.Invoke(RfBridge);
        foreach (IControlUtilityBridge controlUtilityBridge in _additionalControlUtilities)
        {
            action.Invoke(controlUtilityBridge);
        }
    }
    
    /// <summary>
    /// Both handlers re-raise the change with this bridge as the sender, since AreAnySelected
    /// depends on both sources.
    /// </summary>
    private void OnRfBridgeAreAnySelectedChanged(object sender, EventArgs e)
    {
        AreAnySelectedChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnAreAnalogInputsEnabledChanged(object sender, EventArgs e)
    {
        AreAnySelectedChanged?.Invoke(this, EventArgs.Empty);
    }
}
