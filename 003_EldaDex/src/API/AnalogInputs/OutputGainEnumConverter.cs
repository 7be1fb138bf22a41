/*
 * Maps this API's OutputGain values to the device-side OutputGain of the wired analog input
 * settings, through the Conversions table that the EnumHelper base class reads. Only V1, V1_25 and
 * V1_375 have entries. The table lists V1_25 before V1_375, which is the reverse of the enum, but
 * order plays no part in dictionary lookups.
 */
using IxdaVik.Enums;

using D = SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings;

namespace EldaDex.API.AnalogInputs;

internal class OutputGainEnumConverter : EnumHelper<OutputGain, D.OutputGain>
{
    protected override Dictionary<OutputGain, D.OutputGain> Conversions { get; } = new()
    {
        { OutputGain.V1,                                                              D.OutputGain.V1                                                                },
        { OutputGain.V1_25,                                                           D.OutputGain.V1_25                                                             },
        { OutputGain.V1_375,                                                          D.OutputGain.V1_375                                                            }
    };
}
