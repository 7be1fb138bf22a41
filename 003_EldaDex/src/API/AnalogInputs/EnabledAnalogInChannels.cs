using System.Collections.Immutable;

using D = SolmeLix.Sensors.Specs.AnalogIn;
using DA = SolmeLix.Sensors.AnalogInDevices;

namespace EldaDex.API.AnalogInputs;

/// <summary>
/// Stored as a byte. The ranges are cumulative channel counts; None means no analog channels.
/// </summary>
public enum EnabledAnalogInChannels : byte
{
    None,
    Mic,
    One,
    OneToTwo,
    OneToFour,
    OneToSix
}
