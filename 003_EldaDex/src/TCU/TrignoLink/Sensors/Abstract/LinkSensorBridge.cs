/*
 * Base for sensors reached through a link receiver. It exposes name, selection, type and channels
 * from the component data it wraps. Assigning ComponentData first lets the subclass store its
 * typed copy and then rebuilds the channel list. Renames go through the pipeline's link manager by
 * component id rather than onto the data directly.
 */
using SolmeLix.Components.TrignoLink;
using SolmeLix.Contracts;
using SolmeLix.Pipelines;
using IxdaVik.BaseClasses;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoLink;

namespace EldaDex.TCU.TrignoLink.Sensors.Abstract;

/// <summary>
/// View-facing wrapper for one sensor reached through a link receiver: name, selection and the
/// channel list of its component. Subclasses keep the typed component in UpdateComponentData.
/// </summary>
public abstract class LinkSensorBridge : PropertyChangedBase, ILinkSensorBridge
{
    private readonly Pipeline _pipeline;
    private readonly BridgeMemoryManager _memoryManager;
    private SensorTrignoLink _componentData;
    private bool _hasUidBeenAppliedToDefaultName = false;

    protected LinkSensorBridge(Pipeline evrelixPipeline, SensorTrignoLink component, BridgeMemoryManager memoryManager)
    {
        _pipeline = evrelixPipeline;
        _memoryManager = memoryManager;
        // Taken from the first component only; later ComponentData assignments leave it unchanged.
        DefaultName = component.InternalName;
        ComponentData = component;
    }

    public SensorTrignoLink ComponentData
    {
        get => _componentData;
        set
        {
            _componentData = value;
            // This runs before RefreshChannels because SensorId, which RefreshChannels uses, may
            // read what the subclass stores here.
            UpdateComponentData(value);
            RefreshChannels();
        }
    }

    /// <summary>
    /// Initialized before the constructor body runs, so it already exists when the constructor's
    /// ComponentData assignment rebuilds it.
    /// </summary>
    public List<ChannelBridge> Channels { get; } = new List<ChannelBridge>();

    public IEnumerable<ISensorChannelBridge> SensorBridgeChannels => Channels;

    public Guid Id => ComponentData.Id;

    public string DefaultName { get; }

    /// <summary>
    /// Appended to the default name by <see cref="ApplyUidIfHasDefaultName"/>.
    /// </summary>
    protected virtual string DefaultNameUid => $"{SensorId}";

    public string SensorName
    {
        get => ComponentData.FriendlyName;
        set
        {
            // The getter still reports ComponentData.FriendlyName, and the notification is raised
            // even when the name is unchanged.
            if (value != ComponentData.FriendlyName)
            {
                ChangeSensorName(value);
            }

            RaisePropertyChanged(nameof(SensorName));
        }
    }

    public bool IsSelected
    {
        get => ComponentData.IsSelected;
        set
        {
            if (ComponentData.IsSelected != value)
            {
                // Only the wrapped data changes here; UpdateComponentSelectionStateAsync is what
                // sends selection to the receiver.
                ComponentData.IsSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }

    /// <summary>
    /// The integer of the typed sensor type that ANT and Bluetooth sensors expose.
    /// </summary>
    int ISensorBridge.SensorType => this switch
    {
        ILinkANTSensorBridge ant => (int)ant.SensorType,
        ILinkBLESensorBridge ble => (int)ble.SensorType,
        _ => -1,
    };

    public int DeviceIndex => ComponentData.DeviceIndex;

    public abstract ulong SensorId { get; }

    public bool UseCustomConfiguration { get; set; }

    public abstract Task<bool> UpdateComponentSelectionStateAsync(ITrignoLinkManager trignoLinkManager);

    protected abstract void UpdateComponentData(SensorTrignoLink newComponentData);

    internal void ApplyUidIfHasDefaultName()
    {
        if (SensorName == DefaultName)
        {
            // Only while the name still equals the default: a default name "Sensor" with SensorId
            // 42 becomes "Sensor 42".
            ChangeSensorName($"{DefaultName} {DefaultNameUid}");
            _hasUidBeenAppliedToDefaultName = true;
        }
    }

    internal void ResetNameIfUidWasApplied()
    {
        // Reverts to the default whatever the current name is, but only after
        // ApplyUidIfHasDefaultName has changed it.
        if (_hasUidBeenAppliedToDefaultName)
        {
            ChangeSensorName(DefaultName);
            _hasUidBeenAppliedToDefaultName = false;
        }
    }

    private void ChangeSensorName(string newName)
    {
        _pipeline.TrignoLinkManager.ChangeComponentName(ComponentData.Id, newName);
    }

    private void RefreshChannels()
    {
        var oldChannels = new List<ChannelBridge>(Channels);
        Channels.Clear();
        // Rebuilt from the component's link channels with SensorId cast to int. The old and new
        // lists are then both passed to UpdateFromOld.
        ChannelBridge.AddToCollection(Channels, ComponentData.LinkChannels, (int)SensorId, _memoryManager);
        ChannelBridge.UpdateFromOld(oldChannels, Channels);
        RaisePropertyChanged(nameof(SensorBridgeChannels));
    }
}
