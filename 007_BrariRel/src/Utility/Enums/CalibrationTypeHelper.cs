/*
 * Supplies localized display text for each calibration type to the EnumHelper base, marks Error as
 * a hidden choice, and leaves the default at the enum's zero value.
 */
using System.Collections.Generic;
using IxdaVik.Enums;
using Evrelix.CalibrationModule.Properties;

namespace BrariRel.Utility.Enums
{
    public class CalibrationTypeHelper : EnumHelper<CalibrationType>
    {
        protected override Dictionary<CalibrationType, string> Conversions { get; } = new()
        {
            { CalibrationType.Manual, Resources.Manual },
            { CalibrationType.Collected, Resources.Collected },
            { CalibrationType.MVC, Resources.MVC },
            { CalibrationType.Error, Resources.Error }
        };

        protected override CalibrationType DefaultEnumValue { get; }

        protected override CalibrationType[] HiddenChoices { get; } = new CalibrationType[] { CalibrationType.Error };

    }
}
