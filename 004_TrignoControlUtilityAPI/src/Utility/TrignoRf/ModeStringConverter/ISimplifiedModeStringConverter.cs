using System.Collections.Generic;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Utility.TrignoRf.ModeStringConverter
{
    /// <summary>
    /// Interface that defines a class that can convert a set of values related to
    /// configuration (or connection) of Trigno sensors for Trigno RF into the proper SDK mode string.
    /// </summary>
    internal interface ISimplifiedModeStringConverter
    {
        /// <summary>
        /// Takes the configuration values of a sensor, the source the client wants to start
        /// and the current mode string, and converts them into the SDK mode string.
        /// </summary>
        /// <returns>SDK compatible mode string</returns>
        string Convert(IDictionary<string, ConfigurationValueModel> configModels, ConfigurationSource sourceValue, string modeString);
    }
}
