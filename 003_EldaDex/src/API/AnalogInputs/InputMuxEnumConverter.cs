/*
 * Maps this API's InputMux values to the device-side InputMux of the wired analog input settings,
 * through the Conversions table that the EnumHelper base class reads. Only the first six members,
 * Channel1 through ShortADCOutputsInternallyAndConnectToANIP, have entries, and the upper-case
 * members such as NORMAL_DIFF are absent from the table.
 */
using IxdaVik.Enums;

using D = SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings;

namespace EldaDex.API.AnalogInputs;

internal class InputMuxEnumConverter : EnumHelper<InputMux, D.InputMux>
{
    /// <summary>
    /// Each key pairs with the device member of the same name; because a collection initializer
    /// calls Add, listing a key twice throws when an instance is constructed.
    /// </summary>
    protected override Dictionary<InputMux, D.InputMux> Conversions { get; } = new()
    {
        { InputMux.Channel1,                                                          D.InputMux.Channel1                                                            },
        { InputMux.Channel2,                                                          D.InputMux.Channel2                                                            },
        { InputMux.ShortNoninvertingAndInvertingInputsTogetherOnFEM,                  D.InputMux.ShortNoninvertingAndInvertingInputsTogetherOnFEM                    },
        { InputMux.FEMsInternalTestMultiplierAVssByDefault,                           D.InputMux.FEMsInternalTestMultiplierAVssByDefault                             },
        { InputMux.ShortADCInputsInternally,                                          D.InputMux.ShortADCInputsInternally                                            },
        { InputMux.ShortADCOutputsInternallyAndConnectToANIP,                         D.InputMux.ShortADCOutputsInternallyAndConnectToANIP                           },
    };
}
