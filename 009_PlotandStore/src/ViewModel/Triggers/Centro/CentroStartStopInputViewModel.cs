/*
 * Holds the start and stop input trigger settings of a Centro device for a view, and converts them
 * to and from a single CentroInputTriggerType. SetStateFromModel loads a CentroInputTrigger plus
 * two enabled flags. It writes the enabled and single-input flags through their backing fields, so
 * loading does not run the public setters' channel auto-selection. GetInputTriggerType builds the
 * type from the current flags, and GetRisingEdgeSettings maps a type back to the two edge flags.
 * Every public setter except IsSingleInput raises CentroStartStopInputChanged, so a listener can
 * rebuild the trigger after each edit. Channels are numbered 1 to 4 in the view, and 0 means none.
 */
using EldaDex.API.Enums;
using EldaDex.API.Triggers;
using IxdaVik.BaseClasses;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Plot_and_Store.ViewModel.Triggers.Centro
{
    internal class CentroStartStopInputViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Default edges for a disabled or reset trigger are a rising start and a falling stop.
        /// GetRisingEdgeSettings returns the same pair for DISABLED.
        /// </summary>
        private const bool DEFAULT_IS_START_RISING_EDGE = true;

        private const bool DEFAULT_IS_STOP_RISING_EDGE = false;

        /// <summary>
        /// Marks that no channel is chosen. The selectable channels run from 1 to 4, so 0 cannot be
        /// mistaken for one of them.
        /// </summary>
        private const int UNSELECTED_CHANNEL = 0;

        private bool _isStartInputTriggerEnabled;

        private bool _isStopInputTriggerEnabled;

        private bool _isStartInputVoltage33;

        private bool _isStopInputVoltage33;

        private bool _isStartInputRisingEdgeSelected;

        private bool _isStopInputRisingEdgeSelected;

        /// <summary>
        /// True when start and stop share one input channel. While it is set, the start voltage
        /// choice is mirrored onto the stop input.
        /// </summary>
        private bool _isSingleInput;

        private int _selectedStartInputChannel;

        private int _selectedStopInputChannel;

        public event EventHandler<EventArgs> CentroStartStopInputChanged;

        /// <summary>
        /// Choices for the start input. Only items whose IsSelectable is set are considered when
        /// the trigger is switched on.
        /// </summary>
        public ObservableCollection<UnselectableComboBoxItem> StartInputChannels { get; set; } = new()
            {
                new UnselectableComboBoxItem(){Value = 1, IsSelectable = true},
                new UnselectableComboBoxItem(){Value = 2, IsSelectable = true},
                new UnselectableComboBoxItem(){Value = 3, IsSelectable = true},
                new UnselectableComboBoxItem(){Value = 4, IsSelectable = true}
            };

        public ObservableCollection<UnselectableComboBoxItem> StopInputChannels { get; set; } = new()
            {
                new UnselectableComboBoxItem(){Value = 1, IsSelectable = true},
                new UnselectableComboBoxItem(){Value = 2, IsSelectable = true},
                new UnselectableComboBoxItem(){Value = 3, IsSelectable = true},
                new UnselectableComboBoxItem(){Value = 4, IsSelectable = true}
            };

        public CentroStartStopInputViewModel()
        {
            SetStateToDefault();
        }

        public bool IsStartInputTriggerEnabled
        {
            get => _isStartInputTriggerEnabled;
            set
            {
                // Enabling always selects the first selectable channel and overwrites any earlier
                // choice. If no item is selectable, the flag falls back to false, but the change
                // is still announced below. Disabling resets the channel to 0. A single toggle
                // therefore raises CentroStartStopInputChanged twice, once from the channel setter
                // and once here.
                _isStartInputTriggerEnabled = value;
                if (value == true)
                {
                    int? firstAvailableChannel = StartInputChannels.FirstOrDefault(c => c.IsSelectable)?.Value;
                    if (firstAvailableChannel == null)
                    {
                        _isStartInputTriggerEnabled = false;
                    }
                    else
                    {
                        SelectedStartInputChannel = (int)firstAvailableChannel!;
                    }
                }
                else
                {
                    SelectedStartInputChannel = UNSELECTED_CHANNEL;
                }

                RaisePropertyChanged();
                CentroStartStopInputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStopInputTriggerEnabled
        {
            get => _isStopInputTriggerEnabled;
            set
            {
                // Follows the same rules as the start flag, using StopInputChannels and the stop
                // channel.
                _isStopInputTriggerEnabled = value;
                if (value == true)
                {
                    int? firstAvailableChannel = StopInputChannels.FirstOrDefault(c => c.IsSelectable)?.Value;
                    if (firstAvailableChannel == null)
                    {
                        _isStopInputTriggerEnabled = false;
                    }
                    else
                    {
                        SelectedStopInputChannel = (int)firstAvailableChannel!;
                    }
                }
                else
                {
                    SelectedStopInputChannel = UNSELECTED_CHANNEL;
                }

                RaisePropertyChanged();
                CentroStartStopInputChanged?.Invoke(this, new EventArgs());
            }
        }

        public int SelectedStartInputChannel
        {
            get => _selectedStartInputChannel;
            set
            {
                _selectedStartInputChannel = value;
                RaisePropertyChanged();
                CentroStartStopInputChanged?.Invoke(this, new EventArgs());
            }
        }

        public int SelectedStopInputChannel
        {
            get => _selectedStopInputChannel;
            set
            {
                _selectedStopInputChannel = value;
                RaisePropertyChanged();
                CentroStartStopInputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStartInputRisingEdgeSelected
        {
            get => _isStartInputRisingEdgeSelected;
            set
            {
                _isStartInputRisingEdgeSelected = value;
                RaisePropertyChanged();
                CentroStartStopInputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStopInputRisingEdgeSelected
        {
            get => _isStopInputRisingEdgeSelected;
            set
            {
                _isStopInputRisingEdgeSelected = value;
                RaisePropertyChanged();
                CentroStartStopInputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStartInput33VSelected
        {
            get => _isStartInputVoltage33;
            set
            {
                _isStartInputVoltage33 = value;
                // With a single shared input the stop voltage must match. The stop setter runs
                // first and raises its own events before this setter raises them for the start
                // side.
                if (IsSingleInput == true)
                {
                    IsStopInput33VSelected = value;
                }

                RaisePropertyChanged();
                CentroStartStopInputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsStopInput33VSelected
        {
            get => _isStopInputVoltage33;
            set
            {
                _isStopInputVoltage33 = value;
                RaisePropertyChanged();
                CentroStartStopInputChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsSingleInput
        {
            get => _isSingleInput;
            set
            {
                // Only a real change is processed, and unlike the other setters this one does not
                // raise CentroStartStopInputChanged.
                if (_isSingleInput != value)
                {
                    _isSingleInput = value;
                    if (value == true)
                    {
                        // Switching to a single input copies the start voltage onto the stop
                        // input, so both sides agree from then on.
                        IsStopInput33VSelected = IsStartInput33VSelected;
                    }

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A null trigger resets everything to defaults. ChannelA supplies the start side and
        /// ChannelB the stop side, and each side's channel data is read only when its enabled flag
        /// is true.
        /// </summary>
        public void SetStateFromModel(
            CentroInputTrigger? inputTrigger,
            bool isStartInputTriggerEnabled,
            bool isStopInputTriggerEnabled)
        {
            if (inputTrigger == null)
            {
                SetStateToDefault();
                return;
            }

            if (isStartInputTriggerEnabled == true)
            {
                // Writes the backing field instead of calling IsStartInputTriggerEnabled, so the
                // setter cannot replace the model's channel with the first selectable one.
                SetProperty(ref _isStartInputTriggerEnabled, true);
                // The model stores a 5 V flag, so the 3.3 V choice is its negation.
                IsStartInput33VSelected = !inputTrigger.ChannelA.Is5Volts;
                // Model channel indexes are zero based and view channels are one based, so
                // ChannelIndex 2 becomes channel 3.
                SelectedStartInputChannel = inputTrigger.ChannelA.ChannelIndex + 1;
            }
            else
            {
                SetProperty(ref _isStartInputTriggerEnabled, false);
                // A disabled side shows 3.3 V and no channel.
                IsStartInput33VSelected = true;
                SelectedStartInputChannel = UNSELECTED_CHANNEL;
            }

            if (isStopInputTriggerEnabled == true)
            {
                SetProperty(ref _isStopInputTriggerEnabled, true);
                // The stop side is loaded after the start side. If _isSingleInput still holds true
                // from an earlier state, setting the start voltage has already copied it here, and
                // this assignment replaces it with the model's own stop voltage.
                IsStopInput33VSelected = !inputTrigger.ChannelB.Is5Volts;
                SelectedStopInputChannel = inputTrigger.ChannelB.ChannelIndex + 1;
            }
            else
            {
                SetProperty(ref _isStopInputTriggerEnabled, false);
                IsStopInput33VSelected = true;
                SelectedStopInputChannel = UNSELECTED_CHANNEL;
            }

            (bool isStartRisingEdgeSelected, bool isStopRisingEdgeSelected) = GetRisingEdgeSettings(inputTrigger.Type, IsStartInputTriggerEnabled, IsStopInputTriggerEnabled);
            // The model holds no edge flags. They are derived from the trigger type together with
            // which sides are enabled.
            IsStartInputRisingEdgeSelected = isStartRisingEdgeSelected;
            IsStopInputRisingEdgeSelected = isStopRisingEdgeSelected;

            // Single input means both sides are enabled on the same channel, for example ChannelA
            // and ChannelB both at index 1. The flag is stored through the backing field, so the
            // IsSingleInput setter's voltage copy does not run and the stop voltage just loaded is
            // kept.
            bool isSingleInput = isStartInputTriggerEnabled == true
                && isStopInputTriggerEnabled == true
                && inputTrigger.ChannelA.ChannelIndex == inputTrigger.ChannelB.ChannelIndex;

            SetProperty(ref _isSingleInput, isSingleInput);
        }

        /// <summary>
        /// Resets both sides to disabled, 3.3 V, default edges and no channel. The enabled and
        /// single-input flags go through their backing fields, so no channel is auto-selected. The
        /// other setters still raise CentroStartStopInputChanged, including during construction,
        /// when no handler can be attached yet.
        /// </summary>
        private void SetStateToDefault()
        {
            SetProperty(ref _isStartInputTriggerEnabled, false);
            SetProperty(ref _isStopInputTriggerEnabled, false);
            IsStartInput33VSelected = true;
            IsStopInput33VSelected = true;
            IsStartInputRisingEdgeSelected = DEFAULT_IS_START_RISING_EDGE;
            IsStopInputRisingEdgeSelected = DEFAULT_IS_STOP_RISING_EDGE;
            SelectedStartInputChannel = UNSELECTED_CHANNEL;
            SelectedStopInputChannel = UNSELECTED_CHANNEL;
            SetProperty(ref _isSingleInput, false);
        }

        /// <summary>
        /// With both sides on separate channels, each of the four edge pairs gives its own A/B
        /// type. With both sides on the same channel, matching edges give A_START_STOP_RISING or
        /// A_START_STOP_FALLING and differing edges give a window type. For example, a rising start
        /// with a falling stop on channel 2 gives WINDOW_POSITIVE_LOGIC.
        /// </summary>
        public CentroInputTriggerType GetInputTriggerType()
        {
            if (IsStartInputTriggerEnabled == false && IsStopInputTriggerEnabled == false)
            {
                return CentroInputTriggerType.DISABLED;
            }
            // Channels are compared by their selected numbers, so start 1 with stop 3 takes this
            // branch.
            if (IsStartInputTriggerEnabled == true && IsStopInputTriggerEnabled == true
                && !SelectedStartInputChannel.Equals(SelectedStopInputChannel))
            {
                if (IsStartInputRisingEdgeSelected == false && IsStopInputRisingEdgeSelected == false)
                {
                    return CentroInputTriggerType.A_START_FALLING_B_STOP_FALLING;
                }
                else if (IsStartInputRisingEdgeSelected == false && IsStopInputRisingEdgeSelected == true)
                {
                    return CentroInputTriggerType.A_START_FALLING_B_STOP_RISING;
                }
                else if (IsStartInputRisingEdgeSelected == true && IsStopInputRisingEdgeSelected == false)
                {
                    return CentroInputTriggerType.A_START_RISING_B_STOP_FALLING;
                }
                else if (IsStartInputRisingEdgeSelected == true && IsStopInputRisingEdgeSelected == true)
                {
                    return CentroInputTriggerType.A_START_RISING_B_STOP_RISING;
                }
            }
            if (IsStartInputTriggerEnabled == true && IsStopInputTriggerEnabled == true
                && SelectedStartInputChannel.Equals(SelectedStopInputChannel))
            {
                if (IsStartInputRisingEdgeSelected == false && IsStopInputRisingEdgeSelected == false)
                {
                    return CentroInputTriggerType.A_START_STOP_FALLING;
                }
                else if (IsStartInputRisingEdgeSelected == true && IsStopInputRisingEdgeSelected == true)
                {
                    return CentroInputTriggerType.A_START_STOP_RISING;
                }
                else if (IsStartInputRisingEdgeSelected == true && IsStopInputRisingEdgeSelected == false)
                {
                    return CentroInputTriggerType.WINDOW_POSITIVE_LOGIC;
                }
                else if (IsStartInputRisingEdgeSelected == false && IsStopInputRisingEdgeSelected == true)
                {
                    return CentroInputTriggerType.WINDOW_NEGATIVE_LOGIC;
                }
            }
            // With only one side enabled, the shared A_START_STOP types are used and the disabled
            // side's edge is ignored.
            if (IsStartInputTriggerEnabled == true && IsStopInputTriggerEnabled == false)
            {
                if (IsStartInputRisingEdgeSelected == false)
                {
                    return CentroInputTriggerType.A_START_STOP_FALLING;
                }                
                else if (IsStartInputRisingEdgeSelected == true)
                {
                    return CentroInputTriggerType.A_START_STOP_RISING;
                }
            }
            else if (IsStartInputTriggerEnabled == false && IsStopInputTriggerEnabled == true)
            {
                if (IsStopInputRisingEdgeSelected == false)
                {
                    return CentroInputTriggerType.A_START_STOP_FALLING;
                }
                else if (IsStopInputRisingEdgeSelected == true)
                {
                    return CentroInputTriggerType.A_START_STOP_RISING;
                }
            }

            // Every combination of the flags returns above; this line only gives the method a
            // return on all code paths.
            return CentroInputTriggerType.DISABLED;
        }

        /// <summary>
        /// The shared A_START_STOP types carry a single edge, so the enabled flags decide which
        /// side receives it while the other side keeps its default. A_START_STOP_FALLING returns
        /// (false, false) with the start side enabled. With only the stop side enabled it returns
        /// (true, false), so start keeps its rising default and stop reads falling.
        /// A_START_STOP_RISING with only the start side enabled returns (true, false).
        /// </summary>
        private static (bool, bool) GetRisingEdgeSettings(
            CentroInputTriggerType type,
            bool isStartEnabled,
            bool isStopEnabled)
        {
            Exception getUnknownTypeException() =>
                new NotImplementedException($"Unhandled input trigger type '{type}'");

            switch (type)
            {
                case CentroInputTriggerType.DISABLED: return (DEFAULT_IS_START_RISING_EDGE, DEFAULT_IS_STOP_RISING_EDGE);
                case CentroInputTriggerType.A_START_FALLING_B_STOP_FALLING: return (false, false);
                case CentroInputTriggerType.A_START_FALLING_B_STOP_RISING: return (false, true);
                case CentroInputTriggerType.A_START_RISING_B_STOP_FALLING: return (true, false);
                case CentroInputTriggerType.A_START_RISING_B_STOP_RISING: return (true, true);
                case CentroInputTriggerType.A_START_STOP_FALLING: return (!isStartEnabled, false);
                case CentroInputTriggerType.A_START_STOP_RISING: return (true, isStopEnabled);
                case CentroInputTriggerType.WINDOW_POSITIVE_LOGIC: return (true, false);
                case CentroInputTriggerType.WINDOW_NEGATIVE_LOGIC: return (false, true);
                // The event-marking types and any new enum value cannot be shown as edges and stop
                // the load with an exception.
                case CentroInputTriggerType.A_EVENT_MARKING: throw getUnknownTypeException();
                case CentroInputTriggerType.A_B_EVENT_MARKING: throw getUnknownTypeException();
                default: throw getUnknownTypeException();
            }
        }
    }
}
