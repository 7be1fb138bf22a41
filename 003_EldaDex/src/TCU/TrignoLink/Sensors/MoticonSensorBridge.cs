/*
 * Adds mode selection to a Bluetooth insole sensor, reading and writing the mode on the component
 * given to the constructor. Configuration views go to the injected ConfigurationManager, which
 * decides whether a window opens.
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
/// Insole sensor; its mode is chosen from the modes the component reports.
/// </summary>
class MoticonSensorBridge : BLESensorBridge, IMoticonSensorBridge
{
    /// <summary>
    /// Set only in the constructor, unlike the base class's component, which ComponentData
    /// assignments replace.
    /// </summary>
    private readonly SensorTrignoLinkMoticon _component;
    private readonly ConfigurationManager _configuration;

    public MoticonSensorBridge(Pipeline evrelixPipeline, SensorTrignoLinkMoticon component, ConfigurationManager configuration, BridgeMemoryManager memoryManager) : base(evrelixPipeline, component, memoryManager)
    {
        _component = component;
        _configuration = configuration;
    }

    public string SelectedMode
    {
        get => _component.Mode;
        set => _component.Mode = value;
    }

    public List<string> Modes => _component.Modes;

    public void OpenConfiguration(IConfigurationViewModel configurationViewModel)
    {
        // With UserControlConfiguration this opens nothing.
        _configuration.OpenConfiguration(configurationViewModel);
    }
}
