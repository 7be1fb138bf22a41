/*
 * Holds the beacon sync output settings of a Centro device for a view: whether it is on, and its
 * channel, voltage, edge and frequency. SetStateFromModel loads them from a CentroBeaconSync and
 * derives the frequency in Hz from its division flag and period modifier through
 * GetOutputFrequency. Every public setter raises CentroSyncOutputChanged, and the edge is set to
 * rising on every load and reset.
 */
using EldaDex.API.Enums;
using EldaDex.API.Triggers;
using IxdaVik.BaseClasses;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Plot_and_Store.ViewModel.Triggers.Centro
{
    internal class CentroSyncOutputViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Marks that no channel is chosen, outside the selectable range 1 to 4.
        /// </summary>
        private const int UNSELECTED_CHANNEL = 0;

        private bool _isSyncOutputEnabled;

        private bool _isSyncOutputVoltage33;

        private bool _isSyncOutputRisingEdgeSelected;

        private int _selectedSyncOutputChannel;

        private int _selectedSyncOutputFrequency;

        public event EventHandler<EventArgs> CentroSyncOutputChanged;

        public ObservableCollection<UnselectableComboBoxItem> SyncOutputChannels { get; } = new()
        {
            new UnselectableComboBoxItem(){Value = 1, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 2, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 3, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 4, IsSelectable = true}
        };

        public ObservableCollection<int> SyncOutputFrequencies { get; } = new()
        {
            // The frequencies are in Hz and reflect all supported Beacon Sync periods: 27ms, 13.5ms and 6.75ms
            37,
            74,
            148
        };

        public CentroSyncOutputViewModel()
        {
            SetStateToDefault();
        }

        public bool IsSyncOutputEnabled
        {
            get => _isSyncOutputEnabled;
            set
            {
                // Enabling picks the first selectable channel and overwrites any earlier choice.
                // With none available the flag reverts to false, and the change is still raised.
                // Disabling clears the channel to 0.
                _isSyncOutputEnabled = value;
                if (value == true)
                {
                    int? firstAvailableChannel = SyncOutputChannels.Where(c => c.IsSelectable).FirstOrDefault()?.Value;
                    if (firstAvailableChannel == null)
                    {
                        _isSyncOutputEnabled = false;
                    }
                    else
                    {
                        SelectedSyncOutputChannel = (int)firstAvailableChannel;
                    }
                }
                else
                {
                    SelectedSyncOutputChannel = UNSELECTED_CHANNEL;
                }

                RaisePropertyChanged();
                CentroSyncOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public int SelectedSyncOutputChannel
        {
            get => _selectedSyncOutputChannel;
            set
            {
                _selectedSyncOutputChannel = value;
                RaisePropertyChanged();
                CentroSyncOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public int SelectedSyncOutputFrequency
        {
            get => _selectedSyncOutputFrequency;
            set
            {
                _selectedSyncOutputFrequency = value;
                RaisePropertyChanged();
                CentroSyncOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsSyncOutputRisingEdgeSelected
        {
            get => _isSyncOutputRisingEdgeSelected;
            set
            {
                _isSyncOutputRisingEdgeSelected = value;
                RaisePropertyChanged();
                CentroSyncOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsSyncOutput33VSelected
        {
            get => _isSyncOutputVoltage33;
            set
            {
                _isSyncOutputVoltage33 = value;
                RaisePropertyChanged();
                CentroSyncOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public void SetStateFromModel(CentroBeaconSync? beaconSync)
        {
            if (beaconSync == null)
            {
                SetStateToDefault();
                return;
            }

            // Model only contains data when it's enabled
            SetProperty(ref _isSyncOutputEnabled, beaconSync.IsEnabled);
            // The enabled flag is written through its backing field, so the setter's channel
            // auto-selection cannot replace the model's channel. ChannelIndex is zero based, so
            // index 0 becomes channel 1, and the 5 V flag is negated into the 3.3 V choice.
            if (_isSyncOutputEnabled == true)
            {
                SelectedSyncOutputChannel = beaconSync.Channel.ChannelIndex + 1;
                IsSyncOutput33VSelected = !beaconSync.Channel.Is5Volts;
            }
            else
            {
                SelectedSyncOutputChannel = UNSELECTED_CHANNEL;
                IsSyncOutput33VSelected = true;
            }

            IsSyncOutputRisingEdgeSelected = true; // This is always enabled

            // The frequency is derived even when the output is disabled, so the model's division
            // and modifier must form a supported pair or the load throws.
            SelectedSyncOutputFrequency = GetOutputFrequency(beaconSync.Division, beaconSync.PeriodModifier);
        }

        /// <summary>
        /// Resets to disabled, 3.3 V, rising edge, no channel and the middle of the three
        /// frequencies, without running the enable setter's channel auto-selection.
        /// </summary>
        private void SetStateToDefault()
        {
            SetProperty(ref _isSyncOutputEnabled, false);
            IsSyncOutput33VSelected = true;
            SelectedSyncOutputChannel = UNSELECTED_CHANNEL;
            IsSyncOutputRisingEdgeSelected = true;
            SelectedSyncOutputFrequency = 74; // 74.07 is the actual frequency in hz, rounded to nearest whole number
        }

        private static int GetOutputFrequency(bool division, int periodModifier)
        {
            // Only the three pairs matching the SyncOutputFrequencies entries are mapped. Any
            // other pair, such as division with modifier 1, throws NotImplementedException and
            // stops the load.
            switch ((division, periodModifier))
            {
                // Modifier of 1 ==> 13.5ms
                // 1 s / 0.0135 s = 74.07 Hz

                // Modifier of 2 ==> 27ms
                // 1 s / 0.0270 s = 37.03 Hz
                case (false, 1): return 74;
                case (false, 2): return 37;

                // Modifier of 2 with division ==> 6.75ms
                // 1 s / 0.00675 s = 148.15 Hz
                case (true, 2): return 148;

                default: throw new NotImplementedException($"Cannot get output frequency from '{nameof(division)}' = '{division}' and '{nameof(periodModifier)}' = '{periodModifier}'");
            }
        }
    }
}
