using TrignoControlUtility_API.Bridge.TrignoRf;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility;
using TrignoControlUtility_API.Utility.TrignoRf.ModeParsers;

namespace TrignoControlUtility_API.Service.TrignoRf.ModeParsing
{
    /// <summary>
    /// EngineeringModeParsingService
    /// </summary>
    internal class EngineeringModeParsingService : ModeParsingService
    {
        /// <summary>
        /// The EngineeringModeParsingService constructor.
        /// </summary>
        /// <param name="sensorData">The sensor data.</param>
        public EngineeringModeParsingService(IRfSensorBridge sensorData) :
            base(sensorData, new EngineeringModeParser())
        {

        }
    }
}
