/*
 * Supplies a fixed label: every Convert call ignores the configuration values, source and mode
 * string and returns the text given to the constructor, so a mode can carry a predetermined short
 * name.
 */
using System.Collections.Generic;

using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Utility.TrignoRf.ModeStringConverter
{
    internal class StaticSimplifiedModeStringConverter : ISimplifiedModeStringConverter
    {
        private readonly string _simplifiedModeString;

        public StaticSimplifiedModeStringConverter(string simplifiedModeString)
        {
            _simplifiedModeString = simplifiedModeString;
        }

        public string Convert(IDictionary<string, ConfigurationValueModel> configModels, ConfigurationSource sourceValue, string modeString)
        {
            return _simplifiedModeString;
        }
    }
}
