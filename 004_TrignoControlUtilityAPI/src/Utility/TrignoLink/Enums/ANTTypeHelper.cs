/*
 * Maps each ANTType value to its localized display text from the resources for the EnumHelper
 * base, and names Any as the one hidden choice.
 */
using IxdaVik.Enums;
using TrignoControlUtility_API.Properties;

namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    public class ANTTypeHelper : EnumHelper<ANTType>
    {
        /// <summary>
        /// This has no initializer, so it holds the enum type's default value.
        /// </summary>
        protected override ANTType DefaultEnumValue { get; }

        protected override ANTType[] HiddenChoices { get; } = new[] { ANTType.Any };

        protected override Dictionary<ANTType, string> Conversions { get; } = new Dictionary<ANTType, string>
        {
            { ANTType.Any, Resources.Any },
            { ANTType.BikePower, Resources.BikeErgometer },
            { ANTType.Moxy, Resources.Moxy },
            { ANTType.HeartRate, Resources.HeartRate },
            { ANTType.SpeedCadence, Resources.SpeedCadence },
            { ANTType.Cadence, Resources.Cadence },
            { ANTType.Speed, Resources.Speed }
        };
    }
}
