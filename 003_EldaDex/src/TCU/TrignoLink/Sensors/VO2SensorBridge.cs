/*
 * Exposes a Bluetooth VO2 sensor's calibration volume, mask size, vent size and weight by passing
 * every get and set straight to the component given to the constructor. The option lists come from
 * that component too. Opening the configuration is left to the injected ConfigurationManager:
 * PopupWindowConfiguration opens a window, and UserControlConfiguration opens nothing.
 */
using SolmeLix.Components.TrignoLink;
using SolmeLix.Pipelines;
using EldaDex.TCU.Configuration;
using EldaDex.TCU.TrignoLink.Sensors.Abstract;
using System.Collections.Generic;
using TrignoControlUtility_API.Bridge.TrignoLink.Sensors;
using TrignoControlUtility_API.ViewModel;

namespace EldaDex.TCU.TrignoLink.Sensors;

/// <summary>
/// Bluetooth VO2 sensor; its calibration volume, mask and vent sizes are chosen from the options
/// the component reports, and the subject's weight is kept on the component.
/// </summary>
class VO2SensorBridge : BLESensorBridge, IVO2SensorBridge
{
    /// <summary>
    /// Set only in the constructor, unlike the base class's component, which ComponentData
    /// assignments replace.
    /// </summary>
    private readonly SensorTrignoLinkVO2 _component;
    private readonly ConfigurationManager _configuration;

    public VO2SensorBridge(Pipeline evrelixPipeline, SensorTrignoLinkVO2 component, ConfigurationManager configuration, BridgeMemoryManager memoryManager) : base(evrelixPipeline, component, memoryManager)
    {
        _component = component;
        _configuration = configuration;
    }

    public string SelectedCalibrationVolume
    {
        get => _component.CalibrationVolume;
        set => _component.CalibrationVolume = value;
    }

    /// <summary>
    /// Read from the component on each access, so the list follows whatever options it reports at
    /// that moment.
    /// </summary>
    public IEnumerable<string> CalibrationVolumes => _component.CalibrationVolumes;

    public string SelectedMaskSize
    {
        get => _component.MaskSize;
        set => _component.MaskSize = value;
    }

    public IEnumerable<string> MaskSizes => _component.MaskSizes;

    public string SelectedVentSize
    {
        get => _component.VentSize;
        set => _component.VentSize = value;
    }

    public IEnumerable<string> VentSizes => _component.VentSizes;

    public float Weight
    {
        get => _component.Weight;
        set => _component.Weight = value;
    }

    public void OpenConfiguration(IConfigurationViewModel configurationViewModel)
    {
        _configuration.OpenConfiguration(configurationViewModel);
    }
}
