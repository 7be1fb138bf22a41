using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Bridge.TrignoRf.Calibration
{
    /// <summary>
    /// Filtering shared by calibration code.
    /// </summary>
    public static class ChannelEnumerableExtensions
    {
        /// <summary>
        /// Extension method to filter collections of ISensorChannelBridge to only calibratable channel types.
        /// </summary>
        /// <param name="channels">1st parameter</param>
        /// <param name="getTypeString">Func to extract type string from channel instance.</param>
        /// <returns>Only calibratable channels.</returns>
        public static IEnumerable<T> GetCalibratableChannels<T>(this IEnumerable<T> channels, Func<T, string> getTypeString)
        {
            // Matching is exact and case-sensitive; the filter is lazy and runs again on each
            // enumeration.
            return channels.Where(c =>
            {
                string typeStr = getTypeString(c);

                return typeStr == "EMG"
                    || typeStr == "RMS"
                    || typeStr == "ANALOG";
            });
        }
    }
}
