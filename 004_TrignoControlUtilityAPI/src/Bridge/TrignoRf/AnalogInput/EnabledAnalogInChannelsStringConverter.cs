/*
 * Maps each enabled-channel setting to a display string from the project resources, through the
 * conversions table that EnumHelper subclasses supply.
 */
using IxdaVik.Enums;

using TrignoControlUtility_API.Properties;

namespace TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput
{
    internal class EnabledAnalogInChannelsStringConverter
           : EnumHelper<EnabledAnalogInChannels>
    {
        /// <summary>
        /// Keys use only the primary names, and the aliases share those values, so all twelve names
        /// resolve to these six strings.
        /// </summary>
        protected override Dictionary<EnabledAnalogInChannels, string> Conversions { get; } = new()
        {
            { EnabledAnalogInChannels.None, Resources.None },
            { EnabledAnalogInChannels.Mic, Resources.MicInput },
            { EnabledAnalogInChannels.One, Resources.Channel1 },
            { EnabledAnalogInChannels.OneToTwo, Resources.Channels12 },
            { EnabledAnalogInChannels.OneToFour, Resources.Channels14 },
            { EnabledAnalogInChannels.OneToSix, Resources.Channels16 }
        };
    }
}
