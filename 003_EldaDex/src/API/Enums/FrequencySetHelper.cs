/*
 * Gives FrequencySet members display labels and uses Custom as the fallback value and label. The
 * three manufacturing sets and Custom are hidden from the selectable choices.
 */
using IxdaVik.Enums;

namespace EldaDex.API.Enums;

public class FrequencySetHelper : EnumHelper<FrequencySet>
{
    protected override FrequencySet DefaultEnumValue => FrequencySet.Custom;

    /// <summary>
    /// Read from the table so that the fallback label, "Custom", always matches the Custom entry.
    /// </summary>
    protected override string DefaultStringValue => Conversions[DefaultEnumValue];

    protected override Dictionary<FrequencySet, string> Conversions { get; } = new()
    {
        { FrequencySet.A, "A" },
        { FrequencySet.B, "B" },
        { FrequencySet.C, "C" },
        { FrequencySet.D, "D" },
        { FrequencySet.MFG1, "Manufacturing 1" },
        { FrequencySet.MFG2, "Manufacturing 2" },
        { FrequencySet.MFG3, "Manufacturing 3" },
        { FrequencySet.Custom, "Custom" }
    };

    protected override FrequencySet[] HiddenChoices { get; } = new FrequencySet[] { FrequencySet.MFG1, FrequencySet.MFG2,  FrequencySet.MFG3, FrequencySet.Custom };
}
