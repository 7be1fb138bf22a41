/*
 * Wraps an ANT link component, using its sensor number as the sensor id and converting its device
 * type to the API enum. It only ever pushes a deselection to the link manager.
 */
using SolmeLix.Components.TrignoLink;
using SolmeLix.Contracts;
using SolmeLix.Pipelines;
using SolmeLix.Utils;
using EldaDex.TCU.TrignoLink.Converters;
using EldaDex.TCU.TrignoLink.Sensors.Abstract;
using System;
using System.Threading.Tasks;
using TrignoControlUtility_API.Bridge.TrignoLink;
using TrignoControlUtility_API.Utility.TrignoLink.Enums;

namespace EldaDex.TCU.TrignoLink.Sensors;

class ANTSensorBridge : LinkSensorBridge, ILinkANTSensorBridge
{
    private readonly ANTTypeConverter _typeConverter = new();
    SensorTrignoLinkANT _component;

    public ANTSensorBridge(Pipeline evrelixPipeline, SensorTrignoLinkANT component, BridgeMemoryManager memoryManager) 
        : base(evrelixPipeline, component, memoryManager)
    {
    }

    public ANTType SensorType => _typeConverter.ToEnum(_component.DeviceType);

    public override ulong SensorId => _component.SensorNumber;

    /// <summary>
    /// Deselects only when the bridge is unselected but the component is still selected; every
    /// other case returns true without calling the manager.
    /// </summary>
    public override async Task<bool> UpdateComponentSelectionStateAsync(ITrignoLinkManager trignoLinkManager)
    {
        if (!IsSelected && _component.State == SelectionState.Selected)
        {
            return await trignoLinkManager.DeselectComponentAsync(_component);
        }

        return true;
    }
    protected override void UpdateComponentData(SensorTrignoLink newComponentData)
    {
        // The cast throws if given component data of another type, so only ANT components may be
        // assigned.
        _component = (SensorTrignoLinkANT)newComponentData;
    }
}
