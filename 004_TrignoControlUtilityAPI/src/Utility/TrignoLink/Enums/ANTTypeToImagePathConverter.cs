/*
 * Supplies ANT-type icon names to ImagePathConverter. Speed and Any have no entry and fall back to
 * "power", while SpeedCadence and Cadence share "cadence".
 */
using TrignoControlUtility_API.Utility.Converters;

namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    internal class ANTTypeToImagePathConverter : ImagePathConverter<ANTType>
    {
        protected override string ImageFileNamePrefix => "48_";
        protected override string AltImageFileNamePrefix => "48_alt_";

        /// <summary>
        /// The property is expression-bodied, so every read builds a new dictionary.
        /// </summary>
        protected override Dictionary<ANTType, string> FileNames => new Dictionary<ANTType, string>()
        {
            { ANTType.BikePower, "power" },
            { ANTType.Moxy, "moxy" },
            { ANTType.HeartRate, "heart-rate" },
            { ANTType.SpeedCadence, "cadence" },
            { ANTType.Cadence, "cadence" }
        };

        protected override string DefaultFileName { get; } = "power";
    }
}
