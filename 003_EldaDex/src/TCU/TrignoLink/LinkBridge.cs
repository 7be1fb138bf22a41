/*
 * Keeps a list of sensor bridges in step with the radio link components that the link manager
 * reports, and passes scan-mode, device-type and channel-map settings through to that manager with
 * enum conversion. The constructor subscribes to the pipeline's collection-complete event and the
 * manager's scan-complete event. Both handlers feed UpdateSensorCollection, which drops vanished
 * sensors, gives matched bridges their fresh component data, wraps new components in a
 * type-specific bridge and raises SensorCollectionChanged. The shared _sensors list is what
 * selection, transform generation and naming later walk, mostly filtered to selected sensors.
 */
using SolmeLix.Channels.Link;
using SolmeLix.Components.TrignoLink;
using SolmeLix.Contracts;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using EldaDex.TCU.Configuration;
using EldaDex.TCU.PopupView;
using EldaDex.TCU.TrignoLink.Converters;
using EldaDex.TCU.TrignoLink.Sensors;
using EldaDex.TCU.TrignoLink.Sensors.Abstract;
using EldaDex.Utility;
using IxdaVik.Extensions;
using Signals.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Bridge.TrignoLink.EventArguments;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace EldaDex.TCU.TrignoLink;

public class LinkBridge : ILinkBridge, IControlUtilityBridge
{
    /// <summary>
    /// Static converters are shared by every LinkBridge instance and map between the API enums and
    /// the SolmeLix device values.
    /// </summary>
    private static readonly ScanModeConverter _scanModeConverter = new();
    private static readonly ANTTypeConverter _antTypeConverter = new();
    private static readonly BLETypeConverter _bleTypeConverter = new();

    #region fields

    private readonly Pipeline _pipeline;
    private readonly ITrignoLinkManager _trignoLinkManager;
    /// <summary>
    /// One configuration object per bridge, handed to every VO2, Moticon and Moxy sensor bridge
    /// that GetLinkSensorBridge creates, so they share it.
    /// </summary>
    private readonly ConfigurationManager _configuration = new PopupWindowConfiguration();
    /// <summary>
    /// Built on the same link manager as this bridge and passed to every sensor bridge it creates.
    /// </summary>
    private readonly BridgeMemoryManager _memoryManager;

    #endregion

    #region properties

    /// <summary>
    /// UpdateSensorCollection replaces this list with a new one on each update, so an enumerable a
    /// caller took earlier from LinkSensors still refers to the old list.
    /// </summary>
    List<LinkSensorBridge> _sensors = new List<LinkSensorBridge>();

    #endregion

    #region constructor

    internal LinkBridge(Pipeline pipeline)
    {
        _pipeline = pipeline;
        // From here on, every finished collection or component scan resynchronises _sensors
        // through UpdateSensorCollection.
        _pipeline.CollectionComplete += OnCollectionComplete;

        _trignoLinkManager = pipeline.TrignoLinkManager;
        _trignoLinkManager.ComponentScanComplete += OnComponentScanComplete;

        _memoryManager = new BridgeMemoryManager(_trignoLinkManager);
    }

    #endregion

    #region ILinkBridge

    /// <summary>
    /// Sensors and BridgeSensors below expose this same list under other interface types.
    /// </summary>
    public IEnumerable<LinkSensorBridge> LinkSensors => _sensors;

    public IEnumerable<ILinkSensorBridge> Sensors => LinkSensors;

    public IEnumerable<ISensorBridge> BridgeSensors => LinkSensors;

    public event EventHandler<LinkSensorCollectionChangedEventArgs>? SensorCollectionChanged;

    #endregion

    #region ITrignoLinkBridge

    public Task<bool> ScanAsync() => _pipeline.Scan();

    /// <summary>
    /// Starts one selection update per sensor at once; the result array follows list order, and an
    /// empty list gives an empty array.
    /// </summary>
    public Task<bool[]> SelectComponentsAsync()
    {
        List<Task<bool>> selectionTasks = new List<Task<bool>>();
        foreach (LinkSensorBridge sensor in _sensors)
        {
            selectionTasks.Add(sensor.UpdateComponentSelectionStateAsync(_trignoLinkManager));
        }
        return Task.WhenAll(selectionTasks);
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task; only selected Moticon sensors are
    /// considered.
    /// </summary>
    public Task<List<TransformSet>> GenerateTransformSetsAsync()
    {
        List<TransformSet> transformSets = new List<TransformSet>();
        IEnumerable<LinkSensorBridge> moticons = _sensors.Where(sens => sens.ComponentData is SensorTrignoLinkMoticon);
        foreach (LinkSensorBridge linkSensorBridge in moticons)
        {
            if (linkSensorBridge.IsSelected)
            {
                SensorTrignoLinkMoticon? moticonComponent = linkSensorBridge.ComponentData as SensorTrignoLinkMoticon;
                if (moticonComponent != null)
                {
                    IEnumerable<ChannelLink> groundReactionForceChannels = moticonComponent
                        .LinkChannels.Where(ch => ch.InternalName == "Ground Reaction Force");
                    // A Moticon without a channel of that internal name adds nothing; if several
                    // match, only the first gets a transform.
                    if (groundReactionForceChannels.Count() > 0)
                    {
                        ChannelLink groundReactionForce = groundReactionForceChannels.First();
                        MovingAverage filter = new MovingAverage(new Signals.WindowSettings(50, 0.75f), "Average");
                        transformSets.Add(new TransformSet(groundReactionForce, new WindowedAverage(filter, 1, 1, Signals.Utilities.WindowType.Padded)));
                    }
                }
            }
        }
        return Task.FromResult(transformSets);
    }

    #endregion

    /// <summary>
    /// Only selected sensors are touched; each bridge decides whether its name counts as default.
    /// </summary>
    public void ApplyUidsIfCompsHaveDefaultName()
    {
        foreach (LinkSensorBridge sensor in _sensors.Where(s => s.IsSelected))
        {
            sensor.ApplyUidIfHasDefaultName();
        }
    }

    public void ResetNamesIfUidWasApplied()
    {
        foreach (LinkSensorBridge sensor in _sensors.Where(s => s.IsSelected))
        {
            sensor.ResetNameIfUidWasApplied();
        }
    }

    #region scan mode settings

    /// <summary>
    /// Both EXTRA_RANGE and AUTO_ADAPTIVE read back as Reliable, so a device set to auto-adaptive
    /// reports Reliable here; any other mode throws.
    /// </summary>
    public ScanMode GetScanMode(int deviceIndex)
    {
        var mode = _trignoLinkManager.GetLinkMode(deviceIndex);
        return mode switch
        {
            SolmeLix.Utils.TrignoConfiguration.LINK_TRANSMISSION_MODE.NORMAL => ScanMode.LowLatency,
            SolmeLix.Utils.TrignoConfiguration.LINK_TRANSMISSION_MODE.EXTRA_RANGE => ScanMode.Reliable,
            SolmeLix.Utils.TrignoConfiguration.LINK_TRANSMISSION_MODE.AUTO_ADAPTIVE => ScanMode.Reliable,
            _ => throw new InvalidOperationException($"Unknown type: {mode}"),
        };
    }

    /// <summary>
    /// Returns the manager's success flag rather than throwing, unlike SetBLEChannelMap.
    /// </summary>
    public bool SetScanMode(int deviceIndex, ScanMode scanMode)
    {
        var transmissionMode = _scanModeConverter.ToOther(scanMode);
        return _trignoLinkManager.SetLinkMode(deviceIndex, transmissionMode);
    }

    public IEnumerable<ANTType> GetAntScanDeviceTypes(int deviceIndex)
    {
        var devices = _trignoLinkManager.GetANTDevices(deviceIndex);
        return _antTypeConverter.ToEnum(devices);
    }

    public IEnumerable<BLEType> GetBleScanDeviceTypes(int deviceIndex)
    {
        var devices = _trignoLinkManager.GetBTDevices(deviceIndex);
        return _bleTypeConverter.ToEnum(devices);
    }

    /// <summary>
    /// Overload chosen by element type: ANT types go to SetANTDevices, BLE types to SetBTDevices
    /// below.
    /// </summary>
    public bool SetScanDeviceTypes(int deviceIndex, IEnumerable<ANTType> deviceTypes)
    {
        var devices = _antTypeConverter.ToOther(deviceTypes).ToArray();
        return _trignoLinkManager.SetANTDevices(deviceIndex, devices);
    }

    public bool SetScanDeviceTypes(int deviceIndex, IEnumerable<BLEType> deviceTypes)
    {
        var devices = _bleTypeConverter.ToOther(deviceTypes).ToArray();
        return _trignoLinkManager.SetBTDevices(deviceIndex, devices);
    }

    public bool[] GetBLEChannelMap(int deviceIndex)
    {
        return _trignoLinkManager.GetBLEchannelMap(deviceIndex);
    }

    /// <summary>
    /// A false result from the manager becomes an exception, so callers need not check a return
    /// value.
    /// </summary>
    public void SetBLEChannelMap(int deviceIndex, bool[] bitMask)
    {
        if (!_trignoLinkManager.SetBLEchannelMap(deviceIndex, bitMask))
        {
            throw new Exception($"Could not set BLE channel map for device {deviceIndex}");
        }
    }

    #endregion

    public void DisconnectSensor(ILinkSensorBridge sensor)
    {
        // Single throws if no known sensor, or more than one, has this SensorId.
        LinkSensorBridge linkSensor = _sensors.Single(s => s.SensorId == sensor.SensorId);
        // The manager removes the component first; if it fails, the exception leaves _sensors and
        // listeners unchanged.
        if(!_trignoLinkManager.RemoveLinkComponent(linkSensor.ComponentData))
        {
            throw new Exception($"{nameof(SolmeLix)} could not remove sensor with id {sensor.SensorId} from device with index {sensor.DeviceIndex}");
        }

        if (!_sensors.Remove(linkSensor))
        {
            throw new Exception($"{nameof(EldaDex)} could not remove sensor with id {sensor.SensorId} from device with index {sensor.DeviceIndex}: the sensor was not in the {nameof(LinkSensors)} list.");
        }

        // Raised with an empty added set and this one sensor as removed.
        SensorCollectionChanged?.Invoke(this, new LinkSensorCollectionChangedEventArgs(new LinkSensorBridge[0], new[] { linkSensor }));
    }

    #region IControlUtilityBridge

    public void SetupBridges(ISensorBridgeInitialization sensorBridgeInitialization)
    {
        sensorBridgeInitialization.AddLinkBridge(this);
    }

    #endregion

    /// <summary>
    /// Copies the names entered on each selected bridge's channels onto the matching link channels
    /// of its component.
    /// </summary>
    public void SetComponentChannelNamesFromUserInput()
    {
        foreach (LinkSensorBridge sensor in _sensors.Where(s => s.IsSelected))
        {
            //set the component channel names
            TCUBridge.UpdateChannelNames(sensor.ComponentData.LinkChannels, sensor.Channels);
        }
    }
    public void SetTransformChannelsNamesFromUserInput(ITransformManager transformManager)
    {
        TCUBridge.UpdateTransformNames(transformManager, this.Sensors);
    }

    /// <summary>
    /// If the first scan result has a different component type from the first known sensor (any two
    /// Bluetooth types count as the same), all
    /// known sensors count as removed, so a scan of another radio type replaces the whole list.
    /// </summary>
    private IEnumerable<LinkSensorBridge> FindRemovedSensors(IEnumerable<SensorTrignoLink> scanResults)
    {
        // With no known sensors nothing can be removed; with an empty scan result every known
        // sensor is removed.
        if(_sensors.Count() == 0)
        {
            return new LinkSensorBridge[0];
        }
        else if(scanResults.Count() == 0)
        {
            return _sensors;
        }
        else if(scanResults.First().GetType().Equals(_sensors.First().ComponentData.GetType())
            || (scanResults.First() is SensorTrignoLinkBT && _sensors.First().ComponentData is SensorTrignoLinkBT))
        {
            // Same radio family: only known sensors whose id matches no scan result are removed,
            // e.g. known ANT 101 and 102 with a scan of 102 removes 101.
            return _sensors.Except(scanResults, this.CompareLinkComponents);
        }

        return _sensors;
    }

    /// <summary>
    /// ANT components match on SensorNumber and Bluetooth components on MACAddress; any other type
    /// yields 0 and matches only a bridge whose SensorId is 0.
    /// </summary>
    bool CompareLinkComponents(ILinkSensorBridge s1, SensorTrignoLink s2)
    {
        ulong id1 = s1.SensorId;
        ulong id2 = s2 switch
        {
            SensorTrignoLinkANT ant => ant.SensorNumber,
            SensorTrignoLinkBT bt => bt.MACAddress,
            _ => 0
        };

        return id1 == id2;
    }

    /// <summary>
    /// Order matters: removals are computed against the old list, the list is rebuilt, surviving
    /// bridges get new component data, and only then are unmatched components added.
    /// </summary>
    void UpdateSensorCollection(IEnumerable<SensorTrignoLink> connectedComponents)
    {
        IEnumerable<LinkSensorBridge> removedSensors = FindRemovedSensors(connectedComponents);
        // Except yields a new list, which also drops any duplicate entries.
        _sensors = _sensors.Except(removedSensors).ToList();

        foreach (SensorTrignoLink component in connectedComponents)
        {
            foreach (LinkSensorBridge sensor in _sensors)
            {
                if (this.CompareLinkComponents(sensor, component))
                {
                    // Only the first bridge with a matching id receives the new component.
                    sensor.ComponentData = component;
                    break;
                }
            }
        }

        IList<ILinkSensorBridge> added = new List<ILinkSensorBridge>();
        // Components matching no remaining bridge are new; example: bridges 5 and 7, scan 5, 7, 9
        // creates a bridge for 9 only.
        IEnumerable<SensorTrignoLink> newComponents = connectedComponents.Except(_sensors, this.CompareLinkComponents);
        foreach (SensorTrignoLink newComponent in newComponents)
        {
            LinkSensorBridge? bridge = GetLinkSensorBridge(newComponent);
            if (bridge is null)
            {
                // Unsupported component types are logged and left out of both _sensors and the
                // added set.
                DebugLog.Write($"Unknown {nameof(SensorTrignoLink)} type {newComponent.GetType()} with sensor id {newComponent.Id}");
                continue;
            }

            added.Add(bridge);
            _sensors.Add(bridge);
        }

        // Raised on every update, even when both sets are empty.
        SensorCollectionChanged?.Invoke(this, new LinkSensorCollectionChangedEventArgs(added, removedSensors));
    }

    LinkSensorBridge? GetLinkSensorBridge(SensorTrignoLink comp)
    {
        // Cases are tried top to bottom, so the Moxy case must precede the general Bluetooth case;
        // unmatched types return null.
        return comp switch
        {
            SensorTrignoLinkANT ant => new ANTSensorBridge(_pipeline, ant, _memoryManager),
            SensorTrignoLinkVO2 vo2 => new VO2SensorBridge(_pipeline, vo2, _configuration, _memoryManager),
            SensorTrignoLinkMoticon moticon => new MoticonSensorBridge(_pipeline, moticon, _configuration, _memoryManager),
            SensorTrignoLinkMoxyBT moxy => new BLEMoxySensorBridge(_pipeline, moxy, _configuration, _memoryManager),
            SensorTrignoLinkBT ble => new BLESensorBridge(_pipeline, ble, _memoryManager),
            _ => null
        };
    }

    private void OnComponentScanComplete(object? sender, ComponentScanCompletedEventArgs e)
    {
        // Non-link components are dropped and the result is copied to an array so later repeated
        // enumeration sees a fixed snapshot.
        IEnumerable<SensorTrignoLink> components = e.Components
            .Where(c => c is SensorTrignoLink)
            .Cast<SensorTrignoLink>()
            .ToArray();

        UpdateSensorCollection(components);
    }

    private void OnCollectionComplete(object? sender, CollectionCompleteEvent e)
    {
        // Resynchronises from the manager's current component list once a collection finishes.
        UpdateSensorCollection(_trignoLinkManager.Components);
    }
}
