/*
 * Supplies BLE-type icon names to ImagePathConverter. Speed, InsoleUnused and Avanti have no entry
 * and fall back to "power".
 */
using TrignoControlUtility_API.Utility.Converters;

namespace TrignoControlUtility_API.Utility.TrignoLink.Enums
{
    internal class BLETypeToImagePathConverter : ImagePathConverter<BLEType>
    {
        protected override string ImageFileNamePrefix => "48_";
        protected override string AltImageFileNamePrefix => "48_alt_";

        /// <summary>
        /// Cadence and SpeedCadence share one icon. For example, BLEType.Speed with alt set yields
        /// the base path plus "48_alt_power.png".
        /// </summary>
        protected override Dictionary<BLEType, string> FileNames => new Dictionary<BLEType, string>()
        {
            { BLEType.Moxy, "moxy" },
            { BLEType.Dynamometer, "hand-dynamometer" },
            { BLEType.PortableWorkout, "portable-workout-sensor" },
            { BLEType.VO2, "v02-master" },
            { BLEType.HeartRate, "heart-rate" },
            { BLEType.Cadence, "cadence" },
            { BLEType.SpeedCadence, "cadence" },
            { BLEType.InsoleLeft, "moticon-insoles-l" },
            { BLEType.InsoleRight, "moticon-insoles-r" }
        };

        protected override string DefaultFileName { get; } = "power";
    }
}
