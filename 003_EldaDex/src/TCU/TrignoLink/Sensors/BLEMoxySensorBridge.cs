/*
 * Bridges a Moxy Bluetooth sensor, showing its update rate as display text through a private table
 * that converts both ways between enum values and labels. Its default name id is its sticker
 * number, fixed when the bridge is built. The configuration manager it receives is shared with the
 * other sensor bridges created by the same LinkBridge, and it opens the configuration view through
 * it.
 */
using SolmeLix.Components.TrignoLink;
using SolmeLix.Pipelines;
using EldaDex.TCU.Configuration;
using EldaDex.TCU.TrignoLink.Sensors.Abstract;
using IxdaVik.Enums;
using System.Collections.Generic;
using System.Linq;
using TrignoControlUtility_API.Bridge.TrignoLink.Sensors;
using TrignoControlUtility_API.ViewModel;

namespace EldaDex.TCU.TrignoLink.Sensors;

class BLEMoxySensorBridge : BLESensorBridge, IBLEMoxySensorBridge
{
    private static readonly UpdateTypeConverter _updateTypeConverter = new UpdateTypeConverter();
    private readonly SensorTrignoLinkMoxyBT _component;
    private readonly ConfigurationManager _configuration;

    public BLEMoxySensorBridge(Pipeline evrelixPipeline, SensorTrignoLinkMoxyBT component, ConfigurationManager configuration, BridgeMemoryManager memoryManager) : base(evrelixPipeline, component, memoryManager)
    {
        _component = component;
        _configuration = configuration;
        // Computed once here from the sticker number, so later sticker changes do not alter the
        // default name id.
        DefaultNameUid = $"{SensorNumber}";
        // The list of choices shown to the user is built once from the converter's possible
        // values.
        UpdateTypes = _updateTypeConverter.ToString(_updateTypeConverter.PossibleChoices).ToArray();
    }

    public string SelectedUpdateType
    {
        get => _updateTypeConverter.ToString(_component.UpdateType);
        // Writes straight to the component, turning the chosen label back into its enum value.
        set => _component.UpdateType = _updateTypeConverter.ToEnum(value);
    }

    public IEnumerable<string> UpdateTypes { get; }

    public int SensorNumber => _component.StickerNumber;

    protected override string DefaultNameUid { get; }

    public void OpenConfiguration(IConfigurationViewModel configurationViewModel)
    {
        _configuration.OpenConfiguration(configurationViewModel);
    }

    /// <summary>
    /// Four update types, each with one label; reading and writing SelectedUpdateType both go
    /// through this table.
    /// </summary>
    private class UpdateTypeConverter : EnumHelper<SensorTrignoLinkMoxyBT.UPDATE_TYPE>
    {
        protected override Dictionary<SensorTrignoLinkMoxyBT.UPDATE_TYPE, string> Conversions { get; } = new()
        {
            { SensorTrignoLinkMoxyBT.UPDATE_TYPE.HALFHZ_NONO, "0.5Hz No Smoothing" },
            { SensorTrignoLinkMoxyBT.UPDATE_TYPE.TWOHZ_NONO, "2Hz No Smoothing" },
            { SensorTrignoLinkMoxyBT.UPDATE_TYPE.HALFHZ_SMO, "0.5Hz Smoothing" },
            { SensorTrignoLinkMoxyBT.UPDATE_TYPE.ONEHZ_SMO, "1Hz Smoothing" },
        };
    }
}
