/*
 * Holds the two exact Avanti analog-output mode strings that TrignoSensorModeParser.ParseMode
 * checks before general parsing.
 */
namespace TrignoControlUtility_API.Utility.TrignoRf.ModeParsers.SpecialModes
{
    internal class AvantiSpecialModes
    {
        #region Properties

        public static string AnalogOutAccMode => "EMG plus accelerometer (+/- 16g), +/-5.5mV, 20-450Hz";

        public static string AnalogOutGyroMode => "EMG plus gyro (+/- 2000 dps), +/-5.5mV, 20-450Hz";

        #endregion
    }
}
