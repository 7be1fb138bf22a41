/*
 * Maps channel types to display text; ChannelModel uses it for external ids and ChannelDTO uses it
 * to parse type names. EMG and RMS use fixed text, Analog and Error are localized, and Error is
 * hidden.
 */
using System.Collections.Generic;
using IxdaVik.Enums;
using Evrelix.CalibrationModule.Properties;

namespace BrariRel.Utility.Enums
{
    public class ChannelTypeHelper : EnumHelper<ChannelType>
    {
        protected override Dictionary<ChannelType, string> Conversions { get; } = new()
        {
            { ChannelType.EMG, "EMG" },
            { ChannelType.RMS, "RMS" },
            { ChannelType.Analog, Resources.Analog },
            { ChannelType.Error, Resources.Error },
        };

        protected override ChannelType DefaultEnumValue { get; }

        protected override ChannelType[] HiddenChoices { get; } = new ChannelType[] { ChannelType.Error };

    }
}
