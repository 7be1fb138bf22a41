/*
 * Maps each measurement unit to its display abbreviation for the EnumHelper base; ChannelDTO uses
 * it to turn unit text into a Unit.
 */
using System.Collections.Generic;
using IxdaVik.Enums;

namespace BrariRel.Utility.Enums
{
    public class UnitHelper : EnumHelper<Unit>
    {
        protected override Dictionary<Unit, string> Conversions { get; } = new()
        {
            { Unit.Millivolts, "mV" },
            { Unit.G, "G" },
            { Unit.DegreesPerSecond, "deg/s" },
            { Unit.Microtesla, "µT" },
            { Unit.Quaternion, "Quaternions" },
            { Unit.OrientationAccuracy, "Orientation Accuracy" },
            { Unit.Hz, "Hz" },
            { Unit.Degrees, "deg" },
            { Unit.Percent, "%" },
            { Unit.Volts, "V" },
            { Unit.Newtons, "N" },
            { Unit.Unknown, "" }
        };

        protected override Unit DefaultEnumValue { get; }

        /// <summary>
        /// Orientation accuracy and Unknown are marked as hidden choices, and the default stays at
        /// the enum's zero value.
        /// </summary>
        protected override Unit[] HiddenChoices { get; } = new Unit[] { Unit.OrientationAccuracy, Unit.Unknown };


    }
}
