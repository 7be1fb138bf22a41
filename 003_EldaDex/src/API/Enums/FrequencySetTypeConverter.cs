/*
 * Maps FrequencySet members onto FREQUENCY_SETS, pairing A through D with EMG_A through EMG_D and
 * MFG1 through MFG3 with EMG_MFG1 through EMG_MFG3. Custom and CUSTOM serve as the default on each
 * side.
 */
using SolmeLix.Utils.TrignoConfiguration;
using IxdaVik.Enums;

namespace EldaDex.API.Enums;

internal class FrequencySetTypeConverter : EnumHelper<FrequencySet, FREQUENCY_SETS>
{
    protected override FrequencySet DefaultEnumValue => FrequencySet.Custom;

    protected override FREQUENCY_SETS DefaultOtherValue => FREQUENCY_SETS.CUSTOM;

    protected override Dictionary<FrequencySet, FREQUENCY_SETS> Conversions { get; } = new()
    {
        { FrequencySet.A, FREQUENCY_SETS.EMG_A },
        { FrequencySet.B, FREQUENCY_SETS.EMG_B },
        { FrequencySet.C, FREQUENCY_SETS.EMG_C },
        { FrequencySet.D, FREQUENCY_SETS.EMG_D },
        { FrequencySet.MFG1, FREQUENCY_SETS.EMG_MFG1 },
        { FrequencySet.MFG2, FREQUENCY_SETS.EMG_MFG2 },
        { FrequencySet.MFG3, FREQUENCY_SETS.EMG_MFG3 },
        { FrequencySet.Custom, FREQUENCY_SETS.CUSTOM }
    };
}
