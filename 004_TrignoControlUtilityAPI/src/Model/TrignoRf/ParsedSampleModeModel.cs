/*
 * Describes one parsed sample mode: its mode string, its raw configuration pairs, its source, and
 * a map from option name to the chosen value model. It also offers a simplified mode string, built
 * on demand by an injected converter.
 */
using System.Collections.Generic;
using TrignoControlUtility_API.Utility.TrignoRf.Converters;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using TrignoControlUtility_API.Utility.TrignoRf.ModeStringConverter;

namespace TrignoControlUtility_API.Model.TrignoRf
{
    internal class ParsedSampleModeModel
    {
        private readonly ISimplifiedModeStringConverter _simplifiedModeStringConverter;

        public ParsedSampleModeModel(
            string modeString,
            IDictionary<string, string> configurations,
            string[] sources,
            ISimplifiedModeStringConverter simplifiedModeStringConverter) : this(modeString, configurations, ConfigurationSourceConverter.ToSourceValue(sources), simplifiedModeStringConverter) { }

        public ParsedSampleModeModel(
            string modeString,
            IDictionary<string, string> configurations,
            ConfigurationSource source,
            ISimplifiedModeStringConverter simplifiedModeStringConverter)
        {
            ModeString = modeString;
            Configurations = configurations;
            SourceValue = source;
            _simplifiedModeStringConverter = simplifiedModeStringConverter;
        }

        public string ModeString { get; }

        public IDictionary<string, string> Configurations { get; }

        /// <summary>
        /// Starts empty; ConfigurationModel.ResetSelectedValues looks entries up here by option
        /// name.
        /// </summary>
        public IDictionary<string, ConfigurationValueModel> ConfigurationModels { get; } = new Dictionary<string, ConfigurationValueModel>();

        public ConfigurationSource SourceValue { get; }

        /// <summary>
        /// Recomputed on every read, so it reflects entries added to ConfigurationModels after
        /// construction.
        /// </summary>
        public string SimplifiedModeString => _simplifiedModeStringConverter.Convert(ConfigurationModels, SourceValue, ModeString);
    }
}
