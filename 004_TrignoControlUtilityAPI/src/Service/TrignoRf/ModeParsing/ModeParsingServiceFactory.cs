/*
 * Chooses which mode parsing service to build from the sensor type reported by the bridge. Maize
 * sensors get MaizeModeParsingService, the types in _typesParsedByDefaultParser get the base
 * ModeParsingService, and every other type gets EngineeringModeParsingService. The chosen service
 * parses the sensor's modes while it is being constructed.
 */
using System.Linq;
using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Service.TrignoRf.ModeParsing;

internal class ModeParsingServiceFactory
{
    private static readonly TrignoSensorType[] _typesParsedByDefaultParser = new[]
    {
        TrignoSensorType.Avanti,
        TrignoSensorType.Quattro,
        TrignoSensorType.Galileo,
        TrignoSensorType.SnapLead,
        TrignoSensorType.SpringContact,
        TrignoSensorType.FSR,
        TrignoSensorType.EKG,
        TrignoSensorType.LoadCell,
        TrignoSensorType.Goni,
        TrignoSensorType.Mini,
        TrignoSensorType.AnalogInput,
        TrignoSensorType.Duo
    };

    public ModeParsingService CreateModeParsingService(IRfSensorBridge sensorData)
    {
        // SensorType is cast to the enum; a number with no matching member fails both checks and
        // ends up with the engineering service.
        var sensorType = (TrignoSensorType)sensorData.SensorType;
        if (sensorType == TrignoSensorType.Maize)
            return new MaizeModeParsingService(sensorData);
        if (_typesParsedByDefaultParser.Contains(sensorType))
            return new ModeParsingService(sensorData);
        else return new EngineeringModeParsingService(sensorData);
    }
}
