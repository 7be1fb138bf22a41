/*
 * Lists which analog input channels are enabled as byte values; each upper-case name is an alias
 * sharing an earlier member's value.
 */
using System.Collections.Immutable;


namespace EldaDex.API.AnalogInputs;

public enum EnabledAnalogInChannels : byte
{
    None,
    Mic,
    One,
    OneToTwo,
    OneToFour,
    OneToSix,
    ZERO = None,
    ONE_MIC = Mic,
    ONE_UNIPOLAR = One,
    TWO_UNIPOLAR = OneToTwo,
    FOUR_UNIPOLAR = OneToFour,
    SIX_UNIPOLAR = OneToSix
}
