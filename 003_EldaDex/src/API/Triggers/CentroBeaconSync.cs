/*
 * Holds beacon sync settings as immutable values and converts them to and from the library
 * BeaconSync. The default is disabled, with no division, period modifier 1 and phase shift 0.
 */
using SolmeLix.Utils;

namespace EldaDex.API.Triggers;

public class CentroBeaconSync
{
    public CentroBeaconSync() : this(new CentroTriggerChannelSettings(), false, false, 1, 0) { }

    public CentroBeaconSync(BeaconSync beaconSync) : this(new CentroTriggerChannelSettings(beaconSync.Channel), 
        beaconSync.IsEnabled, beaconSync.Division, beaconSync.PeriodModifier, beaconSync.PhaseShift) { }

    public CentroBeaconSync(CentroTriggerChannelSettings channel, bool isEnabled, bool division, int periodModifier, int phaseShift)
    {
        Channel = channel;
        IsEnabled = isEnabled;
        Division = division;
        PeriodModifier = periodModifier;
        PhaseShift = phaseShift;
    }
    
    public CentroTriggerChannelSettings Channel { get; }

    public bool IsEnabled { get; }

    public bool Division { get; }

    public int PeriodModifier { get; }

    public int PhaseShift { get; }

    /// <summary>
    /// A disabled instance maps to a default BeaconSync with a default channel, whatever values are
    /// stored. An enabled one passes Division, PeriodModifier and the channel, with 0 as the last
    /// argument in place of PhaseShift.
    /// </summary>
    public BeaconSync ToApi() => !IsEnabled ? new BeaconSync() { Channel = new CentroTriggerChannelSettings().ToApi() } : new BeaconSync(Division, PeriodModifier, Channel.ToApi(), 0);
}
