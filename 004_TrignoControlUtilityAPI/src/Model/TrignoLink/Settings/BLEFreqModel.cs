/*
 * Describes one BLE channel by an index, a name and an advertising-only flag, all fixed at
 * construction, plus an IsEnabled switch that starts true and notifies bound views through
 * SetProperty when it changes.
 */
using IxdaVik.BaseClasses;

namespace TrignoControlUtility_API.Model.TrignoLink.Settings
{
    internal class BLEFreqModel : PropertyChangedBase
    {
        private bool _isEnabled = true;

        public BLEFreqModel(int channelIndex, string channelName, bool advertisingOnly = false)
        {
            ChannelIndex = channelIndex;
            ChannelName = channelName;
            AdvertisingOnly = advertisingOnly;
        }

        public int ChannelIndex { get; }

        public string ChannelName { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool AdvertisingOnly { get; }
    }
}
