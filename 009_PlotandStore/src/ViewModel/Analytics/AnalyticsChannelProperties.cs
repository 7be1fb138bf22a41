/*
 * Holds one channel pick for analytics: a sensor, one of its displayed channels, and an
 * event-region selector that is either this object's own or the shared global one. Choosing a
 * sensor refills Channels and may pick a channel automatically, and choosing a channel may pick
 * the only marker group automatically. AreSelectionsComplete combines all three picks and is
 * re-raised when the sensor, the channel or the local marker selection changes. GetChannel turns
 * the picks into an AnalyticsChannel, and LoadConfiguration restores them from one.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SolmeLix.Utils;
using EldaDex.Models;
using IxdaVik.BaseClasses;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.ViewModel.Analytics.EventMarkers;
using Plot_and_Store.ViewModel.Analytics.TemplateGenerators;
using Evrelix.FileReader.ReportLayout.Input;

namespace Plot_and_Store.ViewModel.Analytics
{
    public class AnalyticsChannelProperties : PropertyChangedBase
    {
        /// <summary>
        /// Sensors is the trial's own collection instance, not a copy. The local selector is
        /// watched through PropertyChangedEventManager, a weak subscription, and only for changes
        /// to AreSelectionsComplete.
        /// </summary>
        public AnalyticsChannelProperties(string sensorPrompt, GlobalTemplateInputsViewModel globalInputSharedReference, AnalyticsTrialViewModel trial)
        {
            SensorPrompt = sensorPrompt;
            Sensors = trial.Sensors;
            GlobalInput = globalInputSharedReference;

            _localEventRegionSelector = new EventMarkerGroupSelectorViewModel(trial);
            PropertyChangedEventManager.AddHandler(_localEventRegionSelector, OnMarkerSelectionsChanged, nameof(EventMarkerGroupSelectorViewModel.AreSelectionsComplete));
        }

        public ObservableCollection<MasterBridgeChannel> Channels { get; } = new ObservableCollection<MasterBridgeChannel>();

        public ObservableCollection<MasterBridgeComponent> Sensors { get; } 

        public bool AreSelectionsComplete => SelectedSensor is not null
                    && SelectedChannel is not null
                    && EventRegionSelector.AreSelectionsComplete;

        public string SensorName => SelectedSensor?.Name ?? String.Empty;

        public double? Threshold => GlobalInput.Threshold;

        public GlobalTemplateInputsViewModel GlobalInput { get; }

        private MasterBridgeComponent _sensor;
        public MasterBridgeComponent SelectedSensor
        {
            get => _sensor;
            set
            {
                // Runs only when the sensor actually changes. The channel is cleared first so a
                // channel from the old sensor never stays selected. Only channels with
                // DisplayChannel true are listed, and each EMG channel met is selected in turn, so
                // with two EMG channels the later one stays selected and with none SelectedChannel
                // stays null.
                if (SetProperty(ref _sensor, value))
                {
                    SelectedChannel = null;
                    Channels.Clear();

                    if (_sensor is not null)
                    {
                        foreach (MasterBridgeChannel channel in _sensor.Channels.Where((MasterBridgeChannel c) => c.DisplayChannel == true))
                        {
                            Channels.Add(channel);
                            if (channel.ChannelType == ChannelTypes.EMG)
                            {
                                SelectedChannel = channel;
                            }
                        }
                    }

                    RaisePropertyChanged(nameof(SensorName));
                    RaisePropertyChanged(nameof(AreSelectionsComplete));
                }
            }
        }

        public string ChannelName => SelectedChannel?.Name ?? String.Empty;
        private EventMarkerGroupSelectorViewModel _localEventRegionSelector;

        private MasterBridgeChannel _channel;
        public MasterBridgeChannel SelectedChannel
        {
            get => _channel;
            set
            {
                // When the active region selector offers exactly one marker group it is chosen
                // automatically; with zero or several groups the user must pick.
                if (SetProperty(ref _channel, value))
                {
                    RaisePropertyChanged(nameof(ChannelName));
                    RaisePropertyChanged(nameof(AreSelectionsComplete));

                    var regionSelector = this.EventRegionSelector;
                    if (regionSelector is not null && regionSelector.Groups.Count == 1)
                    {
                        regionSelector.SelectedMarkerGroup = regionSelector.Groups.First();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the shared GlobalEventRegionSelector while GlobalInput.UsesGlobalEventRegions is
        /// true and this object's own selector otherwise, so AreSelectionsComplete and GetChannel
        /// follow that flag each time they run.
        /// </summary>
        public EventMarkerGroupSelectorViewModel EventRegionSelector
        {
            get 
            { 
                if (GlobalInput.UsesGlobalEventRegions)
                {
                    return GlobalInput.GlobalEventRegionSelector;
                }
                else
                {
                    return _localEventRegionSelector;
                }            
            }
        }

        public string SensorPrompt { get; }

        private void CheckAreSelectionsComplete()
        {
            RaisePropertyChanged(nameof(AreSelectionsComplete));

        }

        private void OnMarkerSelectionsChanged(object sender, PropertyChangedEventArgs e)
        {
            CheckAreSelectionsComplete();
        }

        /// <summary>
        /// The Guid is null when no channel is selected; the region selector comes from whichever
        /// selector is active at the time of the call.
        /// </summary>
        public AnalyticsChannel GetChannel()
        {
            return new AnalyticsChannel(
                _channel?.Guid,                
                EventRegionSelector.GetRegionSelector());
        }

        public void LoadConfiguration(AnalyticsChannel analyticsChannel)
        {
            // Scans every channel of every sensor, displayed or not, for the saved Guid. The
            // sensor must be set before the channel because setting it clears SelectedChannel. The
            // break leaves only the inner loop, so later sensors are still scanned and a later
            // match would win.
            if (analyticsChannel.LinkedChannel != null)
            {
                foreach (MasterBridgeComponent masterBridgeComponent in Sensors)
                {
                    foreach (MasterBridgeChannel masterBridgeChannel in masterBridgeComponent.Channels)
                    {
                        if (masterBridgeChannel.Guid == analyticsChannel.LinkedChannel.Value)
                        {
                            SelectedSensor = masterBridgeComponent;
                            SelectedChannel = masterBridgeChannel;
                            break;
                        }
                    }
                }
            }

            // The saved regions always go into the local selector, even while the global one is in
            // use.
            _localEventRegionSelector.LoadConfiguration(analyticsChannel.RegionSelector);
        }
    }
}
