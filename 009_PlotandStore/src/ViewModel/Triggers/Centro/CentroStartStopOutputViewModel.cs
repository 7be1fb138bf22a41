/*
 * Holds the start and stop output trigger settings of a Centro device for a view. Unlike the input
 * side, each output is loaded from its own CentroOutputTrigger and converted back to its own
 * CentroOutputTriggerType. SetStateFromModel turns each model type into an enabled flag and an
 * edge through GetTriggerStatus. GetStartOutputTriggerType and GetStopOutputTriggerType map them
 * back through GetOutputTriggerType. Every public setter raises CentroStartStopOutputChanged,
 * while loading writes the enabled flags through their backing fields to skip the channel
 * auto-selection.
 */
using EldaDex.API.Enums;
using EldaDex.API.Triggers;
using IxdaVik.BaseClasses;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Plot_and_Store.ViewModel.Triggers.Centro
{
    internal class CentroStartStopOutputViewModel : PropertyChangedBase
    {
        /// <summary>
        /// These are the edges shown while a trigger is disabled. SetStateFromModel passes the same
        /// values, true for start and false for stop, to GetTriggerStatus.
        /// </summary>
        private const bool DEFAULT_START_TRIGGER_RISING_EDGE = true;

        private const bool DEFAULT_STOP_TRIGGER_RISING_EDGE = false;

        /// <summary>
        /// Marks that no channel is chosen, outside the selectable range 1 to 4.
        /// </summary>
        private const int UNSELECTED_CHANNEL = 0;

        private bool _isStartOutputTriggerEnabled;

        private bool _isStopOutputTriggerEnabled;

        private bool _isStartOutputVoltage33;

        private bool _isStopOutputVoltage33;

        private bool _isStartOutputRisingEdgeSelected;

        private bool _isStopOutputRisingEdgeSelected;

        private int _selectedStartOutputChannel;

        private int _selectedStopOutputChannel;

        public event EventHandler<EventArgs> CentroStartStopOutputChanged;

        /// <summary>
        /// Choices for the start output. Only items with IsSelectable set are picked when the
        /// trigger is switched on.
        /// </summary>
        public ObservableCollection<UnselectableComboBoxItem> StartOutputChannels { get; } = new()
        {
            new UnselectableComboBoxItem(){Value = 1, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 2, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 3, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 4, IsSelectable = true}
        };

        public ObservableCollection<UnselectableComboBoxItem> StopOutputChannels { get; } = new()
        {
            new UnselectableComboBoxItem(){Value = 1, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 2, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 3, IsSelectable = true},
            new UnselectableComboBoxItem(){Value = 4, IsSelectable = true}
        };

        public CentroStartStopOutputViewModel()
        {
            SetStartTriggerToDefault();
            SetStopTriggerToDefault();
        }

        public bool IsStartOutputTriggerEnabled
        {
            get => _isStartOutputTriggerEnabled;
            set
            {
                // Enabling picks the first selectable channel and replaces any earlier choice.
                // With none selectable the flag is turned back off, but the change is still
                // raised. Disabling resets the channel to 0. Either way, the channel setter raises
                // the change event before this setter raises it again.
                _isStartOutputTriggerEnabled = value;
                if (value == true)
                {
                    int? firstAvailableChannel = StartOutputChannels.Where(c => c.IsSelectable).FirstOrDefault()?.Value;
                    if (firstAvailableChannel == null)
                    {
                        _isStartOutputTriggerEnabled = false;
                    }
                    else
                    {
                        SelectedStartOutputChannel = (int)firstAvailableChannel;
                    }
                }
                else
                {
                    SelectedStartOutputChannel = UNSELECTED_CHANNEL;
                }

                RaisePropertyChanged();
                CentroStartStopOutputChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsStopOutputTriggerEnabled
        {
            get => _isStopOutputTriggerEnabled;
            set
            {
                // Follows the same rules as the start output, using StopOutputChannels.
                _isStopOutputTriggerEnabled = value;
                if (value == true)
                {
                    int? firstAvailableChannel = StopOutputChannels.Where(c => c.IsSelectable).FirstOrDefault()?.Value;
                    if (firstAvailableChannel == null)
                    {
                        _isStopOutputTriggerEnabled = false;
                    }
                    else
                    {
                        SelectedStopOutputChannel = (int)firstAvailableChannel;
                    }
                }
                else
                {
                    SelectedStopOutputChannel = UNSELECTED_CHANNEL;
                }

                RaisePropertyChanged();
                CentroStartStopOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public int SelectedStartOutputChannel
        {
            get => _selectedStartOutputChannel;
            set
            {
                _selectedStartOutputChannel = value;
                RaisePropertyChanged();
                CentroStartStopOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public int SelectedStopOutputChannel
        {
            get => _selectedStopOutputChannel;
            set
            {
                _selectedStopOutputChannel = value;
                RaisePropertyChanged();
                CentroStartStopOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStartOutputRisingEdgeSelected
        {
            get => _isStartOutputRisingEdgeSelected;
            set
            {
                _isStartOutputRisingEdgeSelected = value;
                RaisePropertyChanged();
                CentroStartStopOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStopOutputRisingEdgeSelected
        {
            get => _isStopOutputRisingEdgeSelected;
            set
            {
                _isStopOutputRisingEdgeSelected = value;
                RaisePropertyChanged();
                CentroStartStopOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStartOutput33VSelected
        {
            get => _isStartOutputVoltage33;
            set
            {
                _isStartOutputVoltage33 = value;
                RaisePropertyChanged();
                CentroStartStopOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStopOutput33VSelected
        {
            get => _isStopOutputVoltage33;
            set
            {
                _isStopOutputVoltage33 = value;
                RaisePropertyChanged();
                CentroStartStopOutputChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Each output is loaded on its own, and a null model resets only that side.
        /// </summary>
        public void SetStateFromModel(
            CentroOutputTrigger? startOutputTrigger,
            CentroOutputTrigger? stopOutputTrigger)
        {
            // Reset Start trigger
            if (startOutputTrigger == null)
            {
                SetStartTriggerToDefault();
            }
            else
            {
                (bool isStartOutputTriggerEnabled, bool isStartOutputRisingEdge) = GetTriggerStatus(startOutputTrigger.Type, true);

                // Writes the backing field so the setter cannot swap the model's channel for the
                // first selectable one.
                SetProperty(ref _isStartOutputTriggerEnabled, isStartOutputTriggerEnabled);
                IsStartOutputRisingEdgeSelected = isStartOutputRisingEdge;

                // The model's channel is read only for an enabled trigger; a disabled one shows
                // 3.3 V and no channel.
                if (_isStartOutputTriggerEnabled == true)
                {
                    CentroTriggerChannelSettings channelSettings = startOutputTrigger.Channel;
                    // The model's 5 V flag is negated into the 3.3 V choice.
                    IsStartOutput33VSelected = !channelSettings.Is5Volts;
                    // Converts the zero-based model index to a one-based view channel, so
                    // ChannelIndex 0 becomes channel 1.
                    SelectedStartOutputChannel = channelSettings.ChannelIndex + 1;
                }
                else
                {
                    IsStartOutput33VSelected = true;
                    SelectedStartOutputChannel = UNSELECTED_CHANNEL;
                }
            }

            // Reset Stop trigger
            if (stopOutputTrigger == null)
            {
                SetStopTriggerToDefault();
            }
            else
            {
                (bool isStopOutputTriggerEnabled, bool isStopOutputRisingEdge) = GetTriggerStatus(stopOutputTrigger.Type, false);

                // Loads the same way as the start output, but false is the edge kept for a
                // disabled stop trigger.
                SetProperty(ref _isStopOutputTriggerEnabled, isStopOutputTriggerEnabled);
                IsStopOutputRisingEdgeSelected = isStopOutputRisingEdge;

                if (_isStopOutputTriggerEnabled == true)
                {
                    CentroTriggerChannelSettings channelSettings = stopOutputTrigger.Channel;
                    IsStopOutput33VSelected = !channelSettings.Is5Volts;
                    SelectedStopOutputChannel = channelSettings.ChannelIndex + 1;
                }
                else
                {
                    IsStopOutput33VSelected = true;
                    SelectedStopOutputChannel = UNSELECTED_CHANNEL;
                }    
            }

        }

        /// <summary>
        /// Resets the start output to disabled, 3.3 V, rising edge and no channel, without running
        /// the enable setter's channel auto-selection.
        /// </summary>
        private void SetStartTriggerToDefault()
        {
            SetProperty(ref _isStartOutputTriggerEnabled, false);
            IsStartOutput33VSelected = true;
            IsStartOutputRisingEdgeSelected = DEFAULT_START_TRIGGER_RISING_EDGE;
            SelectedStartOutputChannel = UNSELECTED_CHANNEL;
        }

        /// <summary>
        /// Resets the stop output the same way, but with a falling edge.
        /// </summary>
        private void SetStopTriggerToDefault()
        {
            SetProperty(ref _isStopOutputTriggerEnabled, false);
            IsStopOutput33VSelected = true;
            IsStopOutputRisingEdgeSelected = DEFAULT_STOP_TRIGGER_RISING_EDGE;
            SelectedStopOutputChannel = UNSELECTED_CHANNEL;
        }

        public CentroOutputTriggerType GetStartOutputTriggerType()
        {
            return GetOutputTriggerType(IsStartOutputTriggerEnabled, IsStartOutputRisingEdgeSelected);
        }

        public CentroOutputTriggerType GetStopOutputTriggerType()
        {
            return GetOutputTriggerType(IsStopOutputTriggerEnabled, IsStopOutputRisingEdgeSelected);
        }

        /// <summary>
        /// A disabled flag gives DISABLED whatever the edge; otherwise the edge picks FALLING_EDGE
        /// or RISING_EDGE. The three patterns cover every pair of bools.
        /// </summary>
        private static CentroOutputTriggerType GetOutputTriggerType(bool isEnabled, bool isRisingEdge)
        {
            return (isEnabled, isRisingEdge) switch
            {
                (false, _) => CentroOutputTriggerType.DISABLED,
                (true, false) => CentroOutputTriggerType.FALLING_EDGE,
                (true, true) => CentroOutputTriggerType.RISING_EDGE,
            };
        }

        /// <summary>
        /// Inverts GetOutputTriggerType. A disabled type keeps the given default edge, so a
        /// disabled trigger keeps that edge when it is loaded and saved back. Any other enum value
        /// throws and stops the load.
        /// </summary>
        private static (bool IsEnabled, bool IsRisingEdge) GetTriggerStatus(
            CentroOutputTriggerType type,
            bool defaultRisingEdgeState) =>
            type switch
            {
                CentroOutputTriggerType.DISABLED => (false, defaultRisingEdgeState),
                CentroOutputTriggerType.FALLING_EDGE => (true, false),
                CentroOutputTriggerType.RISING_EDGE => (true, true),
                _ => throw new NotImplementedException($"Unknown type '{type}'")
            };
    }
}
