/*
 * Parses a mode string without splitting it: the whole string becomes the single "Mode" option of
 * a model tagged ConfigurationSource.TEST, with the shared SimplifiedModeStringConverter attached
 * to produce its short label.
 */
using System.Collections.Generic;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.ModeStringConverter;

namespace TrignoControlUtility_API.Utility.TrignoRf.ModeParsers
{
    internal class EngineeringModeParser : TrignoSensorModeParser
    {
        private static readonly ISimplifiedModeStringConverter _simplifiedModeStringConverter = new SimplifiedModeStringConverter();

        public override ParsedSampleModeModel ParseMode(string mode)
        {
            return new ParsedSampleModeModel(mode, new Dictionary<string, string>()
            {
                { "Mode", mode}
            }, ConfigurationSource.TEST, _simplifiedModeStringConverter);
        }
    }
}
