/*
 * Presents a sensor channel to the control utility as an observable, renameable item. Each rename
 * is pushed to the data source manager and, if that succeeds, persisted. Bridges are built from
 * enabled, non-hidden channels. A rebuilt set can take names and active flags from an older set,
 * matched by internal name through a shared mapping helper.
 */
using SolmeLix.Channels;
using SolmeLix.Utils;
using EldaDex.API.Channels;
using EldaDex.TCU.TrignoRf;
using IxdaVik.BaseClasses;
using TrignoControlUtility_API.Bridge.Common;

namespace EldaDex.TCU;

public class ChannelBridge : PropertyChangedBase, ISensorChannelBridge
{
    private bool _isActive;
    private string _name;
    private readonly int _sensorId;
    private readonly BridgeMemoryManager _memoryManager;

    public ChannelBridge(Channel chan, bool isTransformChannel, int sensorId, BridgeMemoryManager memoryManager)
        : this(chan.Name, chan.InternalName, chan.SampleRate, chan.Type, chan.GetUnitName(), isTransformChannel, sensorId, memoryManager)
    {
    }
    
    public ChannelBridge(string name, string internalName, double sampleRate, ChannelTypes type, string units, bool isTransformChannel, int sensorId, BridgeMemoryManager memoryManager)
    {
        // These two fields must be set before Name is assigned below, because the Name setter
        // calls the data source manager with the sensor id.
        _sensorId = sensorId;
        _memoryManager = memoryManager;
        
        InternalName = internalName;
        DefaultName = name;
        Name = name;
        SampleRate = sampleRate;
        Type = type.ToString();
        Units = units;
        IsTransformChannel = isTransformChannel;
        // A channel starts inactive when either its type text or its name is in RfBridge's
        // default-deactivated list.
        IsActive = !RfBridge.ChannelsDeactivatedByDefault.Contains(Type) && !RfBridge.ChannelsDeactivatedByDefault.Contains(name);
        // Raw, EMG and Quaternion channels are editable, as is any channel whose default name
        // contains EMG.
        IsEditable = type is ChannelTypes.Raw or ChannelTypes.EMG || DefaultName.Contains("EMG") || type is ChannelTypes.Quaternion;
    }

    #region Collection Adding

    public static void AddToCollection(ICollection<ChannelBridge> collection, IEnumerable<Channel> channels, int sensorId, BridgeMemoryManager memoryManager, bool transformChannels = false)
    {
        foreach (var channel in channels.Where(c => c.IsEnabled && !HiddenChannelDetector.ShouldBeHidden(c)))
        {
            ChannelBridge channelBridge = new(channel, transformChannels, sensorId, memoryManager);
            collection.Add(channelBridge);
        }
    }

    #endregion

    #region Collection Updates

    public static void UpdateFromOld(ICollection<ChannelBridge> oldCollection, ICollection<ChannelBridge> newCollection)
    {
        // New bridges are the keys and old ones the values. Each new bridge whose internal name
        // also exists in the old set gets the old name and active flag, and assigning Name also
        // renames the channel in the data source.
        Dictionary<ChannelBridge, ISensorChannelBridge> channelToBridge = MapChannelToBridgeForSensor(oldCollection, newCollection, cb => cb.InternalName);
        foreach (var kvp in channelToBridge)
        {
            kvp.Key.Name = kvp.Value.Name;
            kvp.Key.IsActive = kvp.Value.IsActive;
        }
    }
    
    public static Dictionary<T, ISensorChannelBridge> MapChannelToBridgeForSensor<T>(IEnumerable<ISensorChannelBridge> bridgeConfigs, IEnumerable<T> channels, Func<T, string> getInternalName)
    {
        Dictionary<string, ISensorChannelBridge> internalNameToBridge = new();
        foreach (var bridgeConfig in bridgeConfigs)
        {
            // Dictionary.Add throws on a repeated key, so the configs must have unique internal
            // names.
            internalNameToBridge.Add(bridgeConfig.InternalName, bridgeConfig);
        }
 
        Dictionary<T, ISensorChannelBridge> channelToBridge = new();
        foreach (var channel in channels)
        {
            string internalName = getInternalName.Invoke(channel);
            // Channels with no matching config are left out. For example, configs A and B with
            // channels A and C yield only A mapped to config A.
            if (internalNameToBridge.ContainsKey(internalName))
            {
                channelToBridge.Add(channel, internalNameToBridge[internalName]);
            }
        }
        
        return channelToBridge;
    }

    #endregion
    
    public string InternalName { get; }
    public bool IsActive
    {
        get => _isActive;
        set => SetProperty(ref _isActive, value);
    }
    public bool IsEditable { get; }
    public string DefaultName { get; }
    public string Name
    { 
        get => _name;
        set
        {
            SetProperty(ref _name, value);
            // The local value is set first, and the state file is written only when the data
            // source manager reports that the rename succeeded.
            bool wasSuccessful = _memoryManager.DataSourceManager.ChangeChannelName(_sensorId, InternalName, _name);
            if(wasSuccessful)
                _memoryManager.UpdateSystemStateFile(_sensorId);
        }
    }
    public double SampleRate { get; }
    public string Type { get; }
    public string Units { get; }
    public bool IsTransformChannel { get; }
}
