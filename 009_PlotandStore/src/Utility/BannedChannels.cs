using System;
using System.Collections.Generic;
using System.Linq;
using Plot_and_Store.Model.Configuration;

namespace Plot_and_Store.Utility
{
    /// <summary>
    /// A number of the Analog Auxillary box channels are no longer usable.
    /// This class handles both the decision to hide them, and the removal. 
    /// </summary>
    internal class BannedChannels
    {
        /// <summary>
        /// Hides (Removes) channels that are to be banned from Analog Auxillary box
        /// </summary>
        internal static IEnumerable<ChannelDto> HideChannels(AComponentDto comp)
        {
            // Iterates over a snapshot, because removing from comp.Channels while enumerating it
            // directly would invalidate the enumerator.
            ChannelDto[] channelsToRemove = new ChannelDto[comp.Channels.Count];
            comp.Channels.CopyTo(channelsToRemove, 0);

            foreach (var channel in channelsToRemove)
            {
                if (IsChannelBanned(channel, comp))
                {
                    comp.Channels.Remove(channel);
                }
            }
            // The same collection is returned after being changed in place, so callers holding
            // comp see the removals as well.
            return comp.Channels;
        }

        /// <summary>
        /// Check if a channel is within the list of banned channels from Analog Auxillary Box
        /// </summary>
        internal static bool IsChannelBanned(ChannelDto channel, AComponentDto comp)
        {
            // Only components that are BaseComponentDto with SensorType 4 have banned channels.
            // Every channel of any other component is kept.
            if (comp is BaseComponentDto && (comp as BaseComponentDto).SensorType == 4)
            {
                // Matching is on the exact, case-sensitive InternalName. A channel whose name
                // differs in case or spacing is not banned.
                switch (channel.InternalName)
                {
                    case "Ventilation":
                    case "Tidal Volume":
                    case "Angular Velocity":
                    case "Ambient Pressure":
                    case "Calibration Progress":
                    case "Breathing Cycle":
                    case "Flow Sensor Temperature":
                    case "Oxygen Sensor Humidity":
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }
    }
}
