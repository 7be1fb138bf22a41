using IxdaVik.BaseClasses;
using Plot_and_Store.Model.Configuration;
using System;

namespace Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration
{
    /// <summary>
    /// One selectable channel in the plot configuration; selection changes are reported through
    /// ChannelChangedEvent.
    /// </summary>
    public class ChannelOptionViewModel : PropertyChangedBase
    {
        #region Events
        /// <summary>
        /// Alerts when the channel is changed
        /// </summary>
        public event EventHandler<EventArgs> ChannelChangedEvent;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channel">The core information for the channel</param>
        public ChannelOptionViewModel(ChannelDto channel) : this(channel.Name, channel.IsActive, channel.InternalName) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channelName">The name of the channel</param>
        /// <param name="isEnabled">Indicates if the channel should be enabled</param>
        /// <param name="internalName">The internal channel name</param>
        public ChannelOptionViewModel(string channelName, bool isEnabled, string internalName)
        {
            ChannelName = channelName;
            // Set before any handler can subscribe, so the initial value fires no
            // ChannelChangedEvent.
            IsSelected = false;

            IsEnabled = isEnabled;
            // IsEnabled and IsChannelActive start out equal but are separate afterwards, and
            // IsChannelActive raises no change notification.
            IsChannelActive = isEnabled; // This value can be externally changed

            InternalChannelName = internalName;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The internal (override) channel name
        /// </summary>
        public string InternalChannelName { get; set; }

        public string ChannelName
        {
            get => _channelName;
            set => SetProperty(ref _channelName, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (SetProperty(ref _isSelected, value))
                    ChannelChangedEvent?.Invoke(this, EventArgs.Empty);
            }

        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        /// <summary>
        /// Indicates if the channel is marked active (in the API)
        /// </summary>
        public bool IsChannelActive { get; set; }
        #endregion
        #region Local Variables

        private string _channelName;
        private bool _isSelected;
        private bool _isEnabled;

        #endregion
    }
}
