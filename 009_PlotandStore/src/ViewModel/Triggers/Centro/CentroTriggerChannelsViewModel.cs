/*
 * Keeps the four Centro trigger channels and lists the numbers of those not yet enabled.
 */
using System.Collections.ObjectModel;
using System.Linq;
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Triggers.Centro
{
    internal class CentroTriggerChannelsViewModel : PropertyChangedBase
    {
        public ObservableCollection<CentroTriggerChannel> Channels { get; set; }

        public ObservableCollection<int> AvailableCentroTriggerChannels
        {
            // Each read builds a new collection from Channels, so changes to the returned
            // collection never reach Channels.
            get => new ObservableCollection<int>(Channels.Where(c => c.IsEnabled == false).Select(c => c.ChannelNumber));
        }

        public CentroTriggerChannelsViewModel()
        {
            Channels = new ObservableCollection<CentroTriggerChannel>()
            {
                new(1), new(2), new(3), new(4)
            };
        }
    }
}
