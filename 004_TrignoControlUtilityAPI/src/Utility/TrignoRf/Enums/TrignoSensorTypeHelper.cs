/*
 * Gives each TrignoSensorType a display name by overriding the Conversions table, the default
 * value and the default string of its EnumHelper base.
 */
using IxdaVik.Enums;
using System.Collections.Generic;

namespace TrignoControlUtility_API.Utility.TrignoRf.Enums
{

    /// <summary>
    /// Helper class to the TrignoSensorType.
    /// </summary>
    /// <seealso cref="IxdaVik.Enums.EnumHelper{TrignoControlUtility_API.Utility.TrignoRf.Enums.TrignoSensorType}" />
    internal class TrignoSensorTypeHelper : EnumHelper<TrignoSensorType>
    {
        #region Properties

        /// <summary>
        /// Error is the default value, and it also has its own Conversions entry, which the default
        /// string below depends on.
        /// </summary>
        protected override TrignoSensorType DefaultEnumValue { get { return TrignoSensorType.Error; } }

        /// <summary>
        /// Read from the table rather than written out, so it stays "Error" as long as that entry
        /// exists. Removing the Error entry makes this getter throw KeyNotFoundException.
        /// </summary>
        protected override string DefaultStringValue { get { return Conversions[DefaultEnumValue]; } }

        /// <summary>
        /// Display names may differ from member names, for example LoadCell becomes "Load Cell
        /// Adapter" and Goni becomes "Goniometer".
        /// </summary>
        protected override Dictionary<TrignoSensorType, string> Conversions { get; } = new()
        {
            { TrignoSensorType.Error, "Error" },
            { TrignoSensorType.Avanti, "Avanti" },
            { TrignoSensorType.Quattro, "Quattro" },
            { TrignoSensorType.Galileo, "Galileo" },
            { TrignoSensorType.SnapLead, "Snap Lead" },
            { TrignoSensorType.SpringContact, "Spring Contact" },
            { TrignoSensorType.FSR, "FSR" },
            { TrignoSensorType.EKG, "EKG" },
            { TrignoSensorType.LoadCell, "Load Cell Adapter" },
            { TrignoSensorType.Goni, "Goniometer" },
            { TrignoSensorType.Mini, "Mini" },
            { TrignoSensorType.AnalogInput, "Analog Input Adapter" },
            { TrignoSensorType.Duo, "Duo" },
            { TrignoSensorType.Maize, "Maize" },
            { TrignoSensorType.Engineering, "Engineering" },
            { TrignoSensorType.Bend, "Bend" },
        };

        #endregion
    }
}
