/*
 * Maps BLEType values to localized display text for the EnumHelper base. Five of them are named as
 * hidden choices: PortableWorkout, the three insole values and Avanti.
 */
using IxdaVik.Enums;
using TrignoControlUtility_API.Properties;

namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    public class BLETypeHelper : EnumHelper<BLEType>
    {
        /// <summary>
        /// InsoleUnused is labelled with the generic any-insole text rather than a side-specific
        /// one.
        /// </summary>
        protected override Dictionary<BLEType, string> Conversions { get; } = new Dictionary<BLEType, string>
        {
            { BLEType.Moxy, Resources.Moxy },
            { BLEType.Dynamometer, Resources.Dynamometer },
            { BLEType.PortableWorkout, Resources.PortableWorkout },
            { BLEType.VO2, Resources.VO2 },
            { BLEType.HeartRate, Resources.HeartRate },
            { BLEType.Cadence, Resources.Cadence },
            { BLEType.Speed, Resources.Speed },
            { BLEType.SpeedCadence, Resources.SpeedCadence },
            { BLEType.InsoleUnused, Resources.AnyInsole },
            { BLEType.InsoleLeft, Resources.LeftInsole },
            { BLEType.InsoleRight, Resources.RightInsole },
            { BLEType.Avanti, Resources.Avanti },
        };

        /// <summary>
        /// Every value listed here still has a display text in Conversions above.
        /// </summary>
        protected override BLEType[] HiddenChoices { get; } = new[] { BLEType.PortableWorkout, BLEType.InsoleUnused, BLEType.InsoleLeft, BLEType.InsoleRight, BLEType.Avanti };
    }
}
