using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility;
using TrignoControlUtility_API.Utility.TrignoRf.ModeParsers;

namespace TrignoControlUtility_API.Service.TrignoRf.ModeParsing
{
    /// <summary>
    /// MaizeModeParsingService
    /// </summary>
    internal class MaizeModeParsingService : ModeParsingService
    {
        /// <summary>
        /// The MaizeModeParsingService constructor.
        /// </summary>
        /// <param name="sensorData">The sensor data.</param>
        public MaizeModeParsingService(IRfSensorBridge sensorData) :
            base(sensorData, new MaizeSensorModeParser())
        {
        }


        /// <summary>
        /// Determines whether the option is automatically selected based off of the sensor mode.
        /// </summary>
        /// <param name="option">The configuration option.</param>
        /// <returns>Whether the option should be automatically selected based off of the sensor mode.</returns>
        protected override bool IsOptionAutoSelected(ConfigurationOptionModel option)
        {
            // Options that cannot be cleared are treated as selected automatically by the sensor
            // mode.
            return !option.CanClear;
        }
    }
}
