/*
 * Wraps a Bluetooth sensor component from a link receiver. Its type and MAC address come from the
 * typed component, which UpdateComponentData stores when the base constructor runs.
 */
using SolmeLix.Components.TrignoLink;
using SolmeLix.Contracts;
using SolmeLix.Pipelines;
using SolmeLix.Utils;
using EldaDex.TCU.TrignoLink.Converters;
using System.Threading.Tasks;
using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace EldaDex.TCU.TrignoLink.Sensors.Abstract;

/// <summary>
/// Bluetooth sensor on a link receiver, identified by its MAC address.
/// </summary>
public class BLESensorBridge : LinkSensorBridge, ILinkBLESensorBridge
{
    private static readonly BLETypeConverter _typeConverter = new();
    /// <summary>
    /// Not assigned in this constructor. The base constructor's ComponentData setter calls
    /// UpdateComponentData, which sets this field before SensorId is first read.
    /// </summary>
    private SensorTrignoLinkBT _component;

    public BLESensorBridge(Pipeline evrelixPipeline, SensorTrignoLinkBT component, BridgeMemoryManager memoryManager)
        : base(evrelixPipeline, component, memoryManager)
    {
    }

    public BLEType SensorType => _typeConverter.ToEnum(_component.DeviceType);

    public override ulong SensorId => _component.MACAddress;

    public override async Task<bool> UpdateComponentSelectionStateAsync(ITrignoLinkManager trignoLinkManager)
    {
        // Only deselection is sent. A bridge marked unselected whose component is still selected
        // gets deselected, and that call's result is returned; every other case returns true with
        // no call.
        if (!IsSelected && _component.State == SelectionState.Selected)
        {
            return await trignoLinkManager.DeselectComponentAsync(_component);
        }

        return true;
    }

    protected override void UpdateComponentData(SensorTrignoLink newComponentData)
    {
        _component = (SensorTrignoLinkBT)newComponentData;
    }
}
