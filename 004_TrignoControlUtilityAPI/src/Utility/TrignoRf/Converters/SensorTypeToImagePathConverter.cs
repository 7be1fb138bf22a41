/*
 * Supplies Trigno sensor icon names to ImagePathConverter, using "48_trigno-" prefixes. Each
 * listed sensor type has its own file name, and any other type falls back to the Avanti icon.
 */
using TrignoControlUtility_API.Utility.Converters;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Utility.TrignoRf.Converters
{
    internal class SensorTypeToImagePathConverter : ImagePathConverter<TrignoSensorType>
    {
        protected override string ImageFileNamePrefix => "48_trigno-";
        protected override string AltImageFileNamePrefix => "48_alt_trigno-";

        protected override Dictionary<TrignoSensorType, string> FileNames => new Dictionary<TrignoSensorType, string>()
        {
            { TrignoSensorType.Avanti, "avanti" },
            { TrignoSensorType.Quattro, "quattro" },
            { TrignoSensorType.Galileo, "galileo" },
            { TrignoSensorType.SnapLead, "snap-lead" },
            { TrignoSensorType.SpringContact, "spring-contact" },
            { TrignoSensorType.FSR, "fsr" },
            { TrignoSensorType.EKG, "ekg-biofeedback" },
            { TrignoSensorType.LoadCell, "load-cell" },
            { TrignoSensorType.Goni, "goniometer" },
            { TrignoSensorType.Mini, "mini" },
            { TrignoSensorType.AnalogInput, "analog" },
            { TrignoSensorType.Duo, "duo" },
            { TrignoSensorType.Maize, "maize" }
        };

        public SensorTypeToImagePathConverter()
        {
            // FileNames is expression-bodied, so it can be read here in the constructor. The
            // default becomes "avanti", and an unmapped type resolves to BaseImagePath plus
            // "48_trigno-avanti.png".
            DefaultFileName = FileNames[TrignoSensorType.Avanti];
        }

        /// <summary>
        /// This is get-only and assigned once, in the constructor above.
        /// </summary>
        protected override string DefaultFileName { get; }
    }
}
